using System.Windows.Forms;

namespace ObroLor
{
    /// <summary>
    /// The sync result view; MessageOutput creates one for each message.
    /// </summary>
    class SyncView : Form
    {
    }
}
