/*
 * Opens the user's default mail client with a pre-filled message. The single shared instance reads
 * the registry's mailto open command once and turns its %1 placeholder into a format slot.
 * ComposeMail then builds an escaped, length-capped mailto URL, puts it in that slot and starts
 * the named executable directly. IsMailtoRegistered runs the same registry check without throwing,
 * so callers can test it before touching Instance, whose construction throws when no usable
 * command exists.
 */
using System;
using Microsoft.Win32;
using System.Net.Mail;
using System.Diagnostics;


namespace ActionEnumeration {
    sealed class MailtoLauncher {
        const string MailtoCommandKey = "software\\classes\\mailto\\shell\\open\\command";
        static MailtoLauncher instance;
        bool isInitialized = false;
        string commandFormat = "";

        MailtoLauncher ()
        {
            Initialize ();
        }

        public static MailtoLauncher Instance
        {
            get {
                // If the constructor throws, instance stays null and the next access reads the
                // registry again.
                if (instance == null) {
                    instance = new MailtoLauncher ();
                }
                return instance;
            }
        }

        void Initialize ()
        {
            LoadMailCommand ();
        }

        void LoadMailCommand ()
        {
            if (!isInitialized) {
                string command = ReadRegistryDefault (MailtoCommandKey);
                if (string.IsNullOrEmpty (command))
                    throw new System.ApplicationException ( "Unable to get the mail program/client currently set. Please set a default mail program.");
                if ( command.LastIndexOf ( "%1") < 0)
                    throw new System.ApplicationException ( "Unable to find the command for the placeholder in the command parameter found in the registry entry for mailto");

                // %1 becomes {0} so string.Format can drop the URL where the client expects its
                // argument.
                commandFormat = command.Replace ( "%1", "{0}");
                isInitialized = true;
            }
        }

        public void ComposeMail (string to, string cc, string bcc, string subject, string body)
        {
            string mailtoUrl =  BuildMailtoUrl(to, cc, bcc , subject, body);
            string commandLine =  string.Format ( commandFormat, mailtoUrl);
            // A quoted command such as "C:\x.exe" /m mailto:... yields the path C:\x.exe and the
            // arguments /m mailto:... after trimming; an unquoted one splits at its first space.
            string[] parts = commandLine.StartsWith ( "\"") ? commandLine.Substring (1).Split (new [] {'"'}, 2) : commandLine.Split (new [] {' '}, 2);
            ProcessStartInfo startInfo = new ProcessStartInfo {UseShellExecute = false, FileName = parts[0], Arguments = parts.Length > 1 ? parts[1].Trim () : ""};
            System.Diagnostics.Process.Start(startInfo);
        }

        public static bool IsMailtoRegistered()
        {
            string command = ReadRegistryDefault (MailtoCommandKey);
            return !string.IsNullOrEmpty (command) && !(command.LastIndexOf ( "%1") < 0);
        }

        string BuildMailtoUrl (string to, string cc, string bcc , string subject , string body)
        {
            if (string.IsNullOrEmpty(to) || !IsValidEmail (to))
                throw new System.ApplicationException ( "The recipient address specified is not valid");
            if (string.IsNullOrEmpty (subject)) throw new System.ApplicationException ( "The message subject should not be empty");

            to = EscapeUrlPart (to);
            cc = EscapeUrlPart (cc);
            bcc = EscapeUrlPart (bcc);
            subject = EscapeUrlPart (subject);
            body = EscapeUrlPart (body);

            string url = "mailto:" + to + "?subject=" + subject;
            if (!string.IsNullOrEmpty (cc)) url += "&CC=" + cc;
            if (!string.IsNullOrEmpty (bcc)) url += "&BCC=" + bcc;
            if (!string.IsNullOrEmpty (body)) url += "&body=" + body;

            return TruncateToCommandLimit (url, commandFormat);
        }

        string EscapeUrlPart (string value)
        {
            if (!string.IsNullOrEmpty (value)) {
                value = value.Trim ();
                // % is replaced first so the percent signs added by the later escapes are not
                // escaped again; a null or empty value comes back unchanged.
                return value.Replace ( "%", "%25").Replace ( "<", "%3C").Replace ( ">", "%3E").Replace ( "&", "%26").Replace ( "/", "%2F").Replace ( " ", "%20").Replace (StringTable.GetResourceString (1623), StringTable.GetResourceString (94752)).Replace ( "\"", "%22");
            } else return value;
        }

        string TruncateToCommandLimit (string url, string format)
        {
            // With a command of 15 characters once the slot is empty, the limit is 2000 - 15 - 5 =
            // 1980 characters.
            int maxLength = 2000 - string.Format (format, string.Empty).Length - 5;
            if (maxLength < 0)
                throw new System.ApplicationException ( "The message body is too big. Please reduce the size");
            bool tooLong = url.Length > maxLength;
            if (tooLong) {
                url = url.Substring (0, maxLength);
                // When a < falls within the last three kept characters and is not at index 0, the
                // cut moves back to just before it; with no < present, LastIndexOf gives -1 and
                // nothing more is removed.
                int cutIndex = url.LastIndexOf ( "<");
                if (!( cutIndex < url.Length - 3)) {
                    if (!(cutIndex < 1)) {
                        url = url.Substring (0, cutIndex);
                    }
                }

                url = url + "...[Truncated]";
            }
            return url;
        }

        static string ReadRegistryDefault (string keyPath)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath);
            if (key == null) {
                key = Registry.LocalMachine.OpenSubKey(keyPath);
            }

            // The current user's key wins over the machine's; null comes back when neither key
            // exists, and an empty string when the key has no default value.
            return key?.GetValue(string.Empty, string.Empty).ToString();
        }

        bool IsValidEmail (string address)
        {
            try {
                MailAddress mailAddress = new MailAddress(address);
                return mailAddress.Address.Equals (address, StringComparison.InvariantCultureIgnoreCase);
            } catch {
                return false;
            }
        }
    }
}
