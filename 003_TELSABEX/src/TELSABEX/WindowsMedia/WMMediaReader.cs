using System.Runtime.InteropServices;
using System.Drawing;
using System;

namespace TELSABEX.WindowsMedia
{
    //Constants
    class Functions
    {
        public const int NS_E_NO_MORE_SAMPLES = -1072886833; 
        internal static readonly Guid WMMEDIATYPE_Video = new Guid("73646976-0000-0010-8000-00aa00389b71");
        internal static readonly Guid WMMEDIASUBTYPE_RGB32 = new Guid(0xE436EB7E, 0x524F, 0x11CE, 0x9F, 0x53, 0x00, 0x20, 0xAF, 0x0B, 0xA7, 0x70);

        //Sync reader functions
        [DllImport("WMVCore.dll", EntryPoint = "WMCreateSyncReader", ExactSpelling = true, SetLastError = true, PreserveSig = false)]
        private static extern IWMSyncReader WMCreateSyncReader(IntPtr pUnkCert, System.UInt32 dwRights);
        /// <summary>
        /// Passes no certificate and no rights flags. PreserveSig = false makes interop throw on a
        /// failing HRESULT instead of returning null.
        /// </summary>
        public static IWMSyncReader CreateSyncReader()
        {
            return WMCreateSyncReader(IntPtr.Zero, 0);
        }
    }
    //Structures used in conjunction with direct show interop functions
    
    
    struct BITMAPINFOHEADER
    {
        /// <summary>
        /// Field order and widths follow the Win32 BITMAPINFOHEADER layout. Keep them as they are,
        /// because the struct is only meaningful laid over native memory.
        /// </summary>
        public uint biSize;
        public int biWidth;
        /// <summary>
        /// This is negative for a top-down bitmap, so pixel counts taken from the height must use
        /// its absolute value.
        /// </summary>
        public int biHeight;
        public ushort biPlanes;
        public ushort biBitCount;
        public uint biCompression;
        public uint biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;
    }

    /// <summary>
    /// rcTarget as a Rectangle takes the same 16 bytes as the four rcSource ints. That keeps the
    /// offsets of every later field matching the native layout.
    /// </summary>
    struct WMVIDEOINFOHEADER
    {
        public int rcSourceLeft;
        public int rcSourceTop;
        public int rcSourceRight;
        public int rcSourceBottom;
        public System.Drawing.Rectangle rcTarget;
        public uint dwBitRate;
        public uint dwBitErrorRate;
        /// <summary>
        /// Like all Windows Media times, this is in 100-nanosecond units.
        /// </summary>
        public Int64 AvgTimePerFrame;
        public BITMAPINFOHEADER bmiHeader;
    }

    /// <summary>
    /// Mirrors the native WM_MEDIA_TYPE. pbFormat points to cbFormat bytes of format block, and
    /// formattype tells how to read that block.
    /// </summary>
    struct WM_MEDIA_TYPE
    {
        public Guid majortype;
        public Guid subtype;
        public uint bFixedSizeSamples;
        public uint bTemporalCompression;
        public uint lSampleSize;
        public Guid formattype;
        public IntPtr pUnk;
        public uint cbFormat;
        public IntPtr pbFormat;
    } 

/// <summary>
/// Controls the reading of a multimedia file
/// IDisposable in case the calling function forgot to free unmanaged resources
/// </summary>
    class WMMediaReader : System.IDisposable
    {
        private IWMSyncReader m_pReader;    //Sync COM component for reading WMV files
        private UInt16 m_vidStream;
        private int m_width;
        private int m_height;
        /// <summary>
        /// Text of the last failure. Methods report failure through their return value and leave
        /// the reason here.
        /// </summary>
        private string InfoMsg;

        public WMMediaReader()
        {
            m_pReader = null;
            m_width = 0;
            m_height = 0;
        }
        
        #region Multimedia Functions
        
        /// <summary>
        /// Opens a media file and sets its first video output to deliver RGB32 frames
        /// </summary>
        /// <param name="fileName">Path of the media file</param>
        /// <returns>True if the file was opened and has a video stream, false otherwise</returns>
        public unsafe bool Open(string fileName)
        {
            IWMOutputMediaProps pProps = null;
            IntPtr pType = IntPtr.Zero;
            try
            {
                m_pReader = Functions.CreateSyncReader();
                if (m_pReader == null)
                {
                    InfoMsg = "Failed to create the sync reader";
                    return false;
                }
                Marshal.ThrowExceptionForHR(m_pReader.Open(fileName));

                uint outputCount;
                Marshal.ThrowExceptionForHR(m_pReader.GetOutputCount(out outputCount));
                for (uint i = 0; i < outputCount; ++i)
                {
                    Marshal.ThrowExceptionForHR(m_pReader.GetOutputProps(i, out pProps));
                    // The first call only reports the size of the media type plus its format block.
                    uint size = 0;
                    Marshal.ThrowExceptionForHR(pProps.GetMediaType(IntPtr.Zero, ref size));
                    pType = Marshal.AllocHGlobal((int)size);
                    Marshal.ThrowExceptionForHR(pProps.GetMediaType(pType, ref size));

                    WM_MEDIA_TYPE* mt = (WM_MEDIA_TYPE*)pType;
                    if (mt->majortype == Functions.WMMEDIATYPE_Video)
                    {
                        WMVIDEOINFOHEADER* vih = (WMVIDEOINFOHEADER*)mt->pbFormat;
                        m_width = vih->bmiHeader.biWidth;
                        m_height = Math.Abs(vih->bmiHeader.biHeight);

                        // GetFrame copies 4 bytes per pixel, so ask for 32-bit RGB frames.
                        mt->subtype = Functions.WMMEDIASUBTYPE_RGB32;
                        vih->bmiHeader.biBitCount = 32;
                        vih->bmiHeader.biSizeImage = mt->lSampleSize = (uint)(m_width * m_height * 4);
                        Marshal.ThrowExceptionForHR(pProps.SetMediaType(pType));
                        Marshal.ThrowExceptionForHR(m_pReader.SetOutputProps(i, pProps));

                        m_vidStream = (UInt16)m_pReader.GetStreamNumberForOutput((int)i);
                        return true;
                    }
                    Marshal.FreeHGlobal(pType);
                    pType = IntPtr.Zero;
                    Marshal.ReleaseComObject(pProps);
                    pProps = null;
                }
                InfoMsg = "The media file has no video stream";
            }
            catch (Exception e)
            {
                // A failing HRESULT arrives as the exception interop maps it to, not always a COMException.
                InfoMsg = String.Format("Error in opening media file, hr=0x{0:X}", e.HResult);
            }
            finally
            {
                if (pType != IntPtr.Zero) Marshal.FreeHGlobal(pType);
                if (pProps != null) Marshal.ReleaseComObject(pProps);
            }

            // Nothing may use a reader that failed to open.
            if (m_pReader != null)
            {
                Marshal.ReleaseComObject(m_pReader);
                m_pReader = null;
            }
            m_width = 0;
            m_height = 0;
            return false;
        }


      /// <summary>
      ///  Determines duration of video file in milliseconds
      /// </summary>
      /// <returns>Duration of video file if successful, -1 otherwise</returns>
        public long GetDurationMS()
        {
            IWMHeaderInfo pHeader = null;
            int res = -1;
            // -1 is the error result, so callers must not treat it as a length.
            if (m_pReader == null) return -1;

            //Get header info
            pHeader = (IWMHeaderInfo)m_pReader;
            if (pHeader == null) return -1;

            // Stream number 0 selects the file-level attribute rather than one stream's attribute.
            UInt16 iStreamNum = 0;
            unsafe
            {
                WMT_ATTR_DATATYPE type;
                UInt64 playTime = 0;
                // Size of a QWORD in bytes. The size query below may rewrite it with the size the
                // attribute actually needs.
                UInt16 pSize = 8;
                // With a null value pointer, this call only checks that Duration exists and
                // reports its size in pSize.
                res = pHeader.GetAttributeByName(ref iStreamNum, "Duration", out type, IntPtr.Zero, ref pSize);

                //Duration field exists?
                if (res != 0)
                {
                    InfoMsg = String.Format("Error in getting Duration attribute for media, hr=0x{0:X}", res);
                    return -1;
                }

                // This call writes the value into playTime on the stack, which holds exactly 8
                // bytes. pSize must therefore not exceed 8 here.
                res = pHeader.GetAttributeByName(ref iStreamNum, "Duration", out type, new IntPtr(&playTime), ref pSize);
                if (res != 0)
                {
                    InfoMsg = String.Format("Error in getting Duration attribute for media, hr=0x{0:X}", res); 
                    return -1;
                }
                // Duration is in 100-ns units, 10,000 per millisecond. For example, 600,000,000
                // becomes 60,000 ms, one minute.
                return (long)playTime / 10000; //convert to millisec
            }
        }
        

       /// <summary>
        /// Returns the frame specified by a ms time value from the media file
        /// </summary>
       /// <param name="time">Milliseconds from start of the media file</param>
       /// <param name="output">Buffer that receives the 32-bit pixels of the frame</param>
       /// <returns>True if the frame was read, false otherwise</returns>
        public unsafe bool GetFrame(long time, uint * output)
        {
            //Check for NULL pointer
            if ((IntPtr.Zero == (IntPtr)output))
            {
                InfoMsg = "A NULL pointer was passed to \"GetFrameByMSTime\"";
                return false;
            }

            //Initialize
            IntPtr pBuffer;
            INSSBuffer sample = null;
            long dummy1 = 0;
            uint vidOutputNum, iFlags;
            UInt16 wStrNum;
            //seek to the specified time
            int res;
            // Converts milliseconds to 100-ns units, so 1,500 ms becomes 15,000,000. A duration of
            // 0 reads from that point to the end of the file.
            res = m_pReader.SetRange(time*10000, 0);
            if (res != 0)
            {
                InfoMsg = "Failed to seek to specified media time to retrieve a frame";                
                return false;
            }

            // GetNextSample keeps PreserveSig, so a failure, including running out of samples,
            // arrives as a nonzero value in res. The time, duration and output outputs are not
            // needed here.
            res = m_pReader.GetNextSample(m_vidStream, out sample, out dummy1, out dummy1, out iFlags, out vidOutputNum, out wStrNum);
            if (res != 0)
            {
                InfoMsg = "Failed to get multimedia sample";
                return false;
            }
            
            sample.GetBuffer(out pBuffer);
            uint bufferLen = 0;
            sample.GetLength(out bufferLen);
            // Converts the byte count to a pixel count at 4 bytes per RGB32 pixel. For example,
            // 8,294,400 bytes is 2,073,600 pixels, a 1920x1080 frame.
            bufferLen >>= 2;

            //Copy no more pixels than the frame holds
            long framePixels = Math.Abs((long)m_width) * Math.Abs((long)m_height);
            // The caller's buffer is expected to hold Width*Height pixels, and this cap keeps the
            // copy inside it. With a zero width or height, nothing is copied.
            if (bufferLen > framePixels)
            {
                bufferLen = (uint)framePixels;
            }
            

            // Pixels are copied in buffer order with no row flipping. RGB32 leaves the top byte
            // undefined, so the copy forces it to 0xFF and every pixel comes out opaque.
            uint* scan0 = (uint*)pBuffer.ToPointer();

            //Loop through pixels
            for (uint i = 0; i < bufferLen; ++i)
            {
                *output++ = (*scan0++ | 0xFF000000);
            }

            //free buffer
            System.Runtime.InteropServices.Marshal.ReleaseComObject(sample);
            
            return true;
        }
        
        #endregion

        #region Image Properties
        //---------------------------------------------------------------
        /// <summary>
        /// Gets the video width
        /// </summary>
        //---------------------------------------------------------------
        public int Width
        {
            get { return m_width; }
        }

        //---------------------------------------------------------------
        /// <summary>
        /// Gets the video height
        /// </summary>
        //---------------------------------------------------------------
        public int Height
        {
            get { return m_height; }
        }

        #endregion
        
        #region Disposal

      /// <summary>
        /// Calls dispose with the disposing boolean set to true
        /// </summary>
        //---------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            //Supress call to finalize, since finalize will no longer be needed 
            GC.SuppressFinalize(this);
        }
        //---------------------------------------------------------------
        /// <summary>
        /// This class is disposable since it may be used in calling applications        
        /// Free all unmanaged resources associated with direct show objects, and set to null        
        /// </summary>
        //---------------------------------------------------------------
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // get rid of managed resources
                if (m_pReader != null)
                {
                    // Nulling the field makes a second Dispose do nothing.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_pReader);
                    m_pReader = null;
                    InfoMsg = "Object has already been disposed";
                }
                
            }
        }
        #endregion
    }
}
