/*
 * The file dialogs the view models use, exported by the main program through MEF.
 */
using System.Collections.Generic;

namespace Intel.EVLEVIA.Common.UI.Services
{
    public interface IFileService
    {
        /// <summary>
        /// Shows a file open dialog and gives the chosen files.
        /// </summary>
        IEnumerable<string> ShowFileOpen(string defaultExt = null, string filter = null,
            bool addExtension = false, bool dereferenceLinks = true, string initialDirectory = null,
            bool multiselect = false);
    }
}
