using System.Windows.Forms;

namespace NORDENEX.Base
{
	/// <summary>
	/// The base of an information item. Information plugins insert items into the menu for performing operations.
	/// </summary>
	public abstract class Information
	{
		/// <summary>
		/// The title of the information item, or null to not allow interaction via interface.
		/// </summary>
		public abstract string Title { get; }

		/// <summary>
		/// The group title of the information item. If not null, all other plugins located in the same DLL with the same group title
		/// will be grouped together. If they have different icons and group titles, the icons are ommitted and a warning is shown.
		/// </summary>
		public virtual string GroupTitle { get { return null; } }

		/// <summary>
		/// Application name string.
		/// </summary>
		public string AppName;

		/// <summary>
		/// Called to execute information.
		/// </summary>
		/// <param name="doc">Document instance to perform operations on.</param>
		/// <param name="AppForm">Optional form instance so that windows can be tethered.</param>
		/// <returns>An integer indicating normal, canceled or failed operation. 
		/// <para>Negative return codes are failure, positive are in cancelation (which means the next progress listener should be called), and zero is normal.</para></returns>
		public abstract NORDENEXReturnCode Execute(Document doc, Form AppForm);

		/// <summary>
		/// Optional progress handler..
		/// </summary>
		public NORDENEXProgressUpdate OnProgress;
	}
}
