using System.Collections.Generic;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.UI.Services;
using Microsoft.Win32;

namespace Intel.EVLEVIA.UI.Services
{
	[Export(typeof(IFileService))]
	internal class FileService : IFileService
	{
		#region IFileService Members

        /// <summary>
        /// Shows a file open dialog.
        /// </summary>
        /// <param name="defaultExt">File extension applied to file name.</param>
        /// <param name="filter">The filter string that determines what types of files are displayed in the file dialog box.</param>
        /// <param name="addExtension">Value indicating whether or not the dialog box automatically adds an extension to the file name if the user omits the extension.</param>
        /// <param name="dereferenceLinks">Value indicating whether or not the dereference links.</param>
        /// <param name="initialDirectory">The initial directory that is displayed by the file dialog box.</param>
        /// <param name="multiselect">Value indicating whether or not the dialog box allows multiple files to be selected.</param>
        /// <returns>
        /// Selected files of the dialog.
        /// </returns>
        public IEnumerable<string> ShowFileOpen(string defaultExt = null, string filter = null,
			bool addExtension = false, bool dereferenceLinks = true, string initialDirectory = null,
			bool multiselect = false)
		{
			var dialog = new OpenFileDialog();
			dialog.DefaultExt = defaultExt;
			dialog.Filter = filter;
			dialog.AddExtension = addExtension;
			dialog.DereferenceLinks = dereferenceLinks;
			dialog.InitialDirectory = initialDirectory;
			dialog.Multiselect = multiselect;
			if (dialog.ShowDialog() != true)
			{
				return new string[0];
			}
			if (multiselect)
			{
				return dialog.FileNames;
			}
			else
			{
				return new[] {dialog.FileName};
			}
		}

		#endregion
	}
}
