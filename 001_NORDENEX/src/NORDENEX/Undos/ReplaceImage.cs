using System;
using System.Threading;

namespace NORDENEX.Undos
{
	/// <summary>
	/// An undo item that replaces the pixels of a particular image.
	/// </summary>
	public unsafe class ReplaceImage : NORDENEX.Base.UndoItem
	{
		int		m_index;
		int		m_w, m_h;
		uint*	m_pxls;

		TELSABEX.HuffmanCompressRaw[] m_comp;
		int m_tasksLeft;
		bool m_compressed;

		bool m_readyToExec;

		/// <summary>
		/// Constructs an undo item to replace an image.
		/// </summary>
		/// <param name="undoText"></param>
		/// <param name="doc"></param>
		/// <param name="imgIndex"></param>
		/// <param name="compressASync"></param>
		public ReplaceImage( string undoText, Document doc, int imgIndex, bool compressASync )
            : base( undoText )
		{
			m_index = imgIndex;
			m_compressed = compressASync;
			m_comp = null;
			m_tasksLeft = 0;
			m_readyToExec = true;

			// appears bizarre creating a pixel buffer, but an implicitly converted uint[] data will get deallocated when the pop function ends.
			// Not only that, we want to avoid copying pixels again anyway.
			uint* px = doc.Images.GetDataPointer( imgIndex, out m_w, out m_h );
			// Pixels are 4 bytes each, e.g. 100x50 allocates 20000 bytes.
			m_pxls = (uint*)(NORDENEXMemory.Alloc( m_w * m_h * 4 ));
			if ((IntPtr)m_pxls == IntPtr.Zero )
				throw new OutOfMemoryException( string.Format( "Failed to allocate {0} bytes of memory for image undo data", m_w * m_h * 4 ) );

			// copy the bits over..
			NORDENEXMemory.Copy( px, m_pxls, m_w * m_h * 4 );

			// now compress it
			if ( compressASync )
			{
				m_readyToExec = false;
				// The counter is set before queueing so no worker can reach zero early.
				m_tasksLeft = 4;
				m_comp = new TELSABEX.HuffmanCompressRaw[ 4 ];
				for ( int i = 0; i < 4; i++ )
					ThreadPool.QueueUserWorkItem( this.CompressChannel, i );

			}
		}

		unsafe void CompressChannel( object state )
		{
			int i = (int)state;
			// Each task compresses one byte channel with stride 4, so channel i reads bytes i,
			// i+4, i+8 and so on.
			m_comp[ i ] = new TELSABEX.HuffmanCompressRaw( (byte*)m_pxls + i, m_w * m_h * 4, 4 );

			// Only the last finishing worker frees the raw copy and marks the item usable, so the
			// buffer outlives every reader.
			if ( Interlocked.Decrement( ref m_tasksLeft ) == 0 )
			{
				// free pixels.
				NORDENEXMemory.Free( m_pxls );
				m_pxls = null;
				m_readyToExec = true;
			}
		}

		public override unsafe void Execute( Document doc )
		{
			if ( m_compressed )
			{
				// wait a little, if necessary
				while ( !m_readyToExec )
					Thread.Sleep( 0 );

				// When the size is unchanged, channels decompress straight into the image memory
				// with no temporary buffer.
				if ( doc.Images.GetWidth( m_index ) == m_w && doc.Images.GetHeight( m_index ) == m_h )
				{
					// Not resized, so don't decompress into a separate buffer
					for ( int i = 0; i < 4; i++ )
						m_comp[ i ].Decompress( (byte*)doc.Images.GetDataPointer( m_index ) + i, 4 );
					return;
				}


				// decompress the pixels and replace
				byte* decompressed = (byte*)NORDENEXMemory.Alloc( m_w * m_h * 4 );
				for ( int i = 0; i < 4; i++ )
					m_comp[ i ].Decompress( decompressed + i, 4 );

				// We need one the size we decompressed to, since the decompress function won't do any resizing when decompressing individual channels.
				doc.Images.ReplaceBits( m_index, (uint*)decompressed, m_w, m_h );

				// release buffers
				NORDENEXMemory.Free( decompressed );
			}
			else
			{
				doc.Images.ReplaceBits( m_index, m_pxls, m_w, m_h );
			}
		}

		public override unsafe void FreeUnmanaged()
		{
			// wait a little, if necessary
			while ( !m_readyToExec )
				Thread.Sleep( 0 );

			// free any memory we've used
			if ( (IntPtr)m_pxls != IntPtr.Zero )
			{
				NORDENEXMemory.Free( m_pxls );
				m_pxls = null;
			}

			if ( m_comp != null )
			{
				for ( int i = 0; i < 4; i++ )
				{
					m_comp[ i ].Dispose();
					m_comp[ i ] = null;
				}
				m_comp = null;
			}
		}

		public override uint MemoryUsage
		{
			get 
			{ 
				// wait a little, if necessary
				if ( m_compressed )
				{
					while ( !m_readyToExec )
						Thread.Sleep( 0 );

					int size = 0;
					for ( int i = 0; i < 4; i++ )
						size += m_comp[ i ].DataSize;

					return (uint)( size );
				}
				
				// Uncompressed items report the raw buffer size at 4 bytes per pixel.
				return (uint)(m_w * m_h * 4);
			}
		}
	}
}
