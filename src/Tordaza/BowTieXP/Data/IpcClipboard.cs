using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Passes copied entities (a serialized clip entity file) between running instances of the
    /// program through the Windows clipboard, under a format of its own.
    /// </summary>
    public class IpcClipboard
    {
        private const string DataFormat = "Tordaza.BowTieXP.ClipEntityFile";
        private static readonly IpcClipboard instance = new IpcClipboard();
        private byte[] lastSent;

        private IpcClipboard()
        {
        }

        public static IpcClipboard Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Puts the bytes on the Windows clipboard for the other instances.
        /// </summary>
        public void SetData(byte[] bytes)
        {
            lastSent = bytes;
            DataObject data = new DataObject();
            data.SetData(DataFormat, false, new MemoryStream(bytes));
            Clipboard.SetDataObject(data, true);
        }

        /// <summary>
        /// Called when the Windows clipboard may hold new content: entities another instance put
        /// there are handed to the entity clipboard. What this instance put there itself is
        /// ignored.
        /// </summary>
        public void WindowsClipboardChanged()
        {
            if (!Clipboard.ContainsData(DataFormat))
                return;
            MemoryStream stream = Clipboard.GetData(DataFormat) as MemoryStream;
            if (stream == null)
                return;
            byte[] bytes = stream.ToArray();
            if (lastSent != null && lastSent.SequenceEqual(bytes))
                return;
            EntityClipboard.Inst.ReceiveIpcBytes(bytes);
        }
    }
}
