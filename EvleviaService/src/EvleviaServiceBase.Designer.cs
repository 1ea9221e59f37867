using System.ComponentModel;

namespace EvleviaService
{
    partial class EvleviaServiceBase
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "EvleviaServiceBase";
        }

        #endregion
    }
}
