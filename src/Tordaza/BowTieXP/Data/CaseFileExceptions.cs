using System;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The stream is not a case file: its header or its content was not recognised.
    /// </summary>
    public class FileNotRecognizedException : ApplicationException
    {
        public FileNotRecognizedException(string message) :
            base(message)
        {
        }

        public FileNotRecognizedException(string message, Exception innerException) :
            base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The case file was written in a newer file format than this program reads.
    /// </summary>
    public class BowTieFileFormatTooNewException : ApplicationException
    {
        public BowTieFileFormatTooNewException(Version fileVersion) :
            base("The case file format " + fileVersion + " is newer than " + FileVersion.Current2 + ".")
        {
        }
    }

    /// <summary>
    /// Saving failed after the temporary file was written: it could not replace the target.
    /// </summary>
    public class BowTieSerializationException : ApplicationException
    {
        public BowTieSerializationException(string message, string tempFile, string target, Exception innerException) :
            base(message + "(" + tempFile + " -> " + target + ")", innerException)
        {
            TempFile = tempFile;
            Target = target;
        }

        public string TempFile { get; private set; }

        public string Target { get; private set; }
    }
}
