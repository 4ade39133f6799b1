namespace ActionEnumeration
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal sealed class ErrorMessages
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorMessages()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.GetResourceString(503926), typeof(ErrorMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string FormHandleError_HideDetails
        {
            get
            {
                return ResourceManager.GetString(StringTable.GetResourceString(503997), resourceCulture);
            }
        }

        internal static string FormHandleError_MailError
        {
            get
            {
                return ResourceManager.GetString(StringTable.GetResourceString(504052), resourceCulture);
            }
        }

        internal static string FormHandleError_Mailing
        {
            get
            {
                return ResourceManager.GetString(StringTable.GetResourceString(504103), resourceCulture);
            }
        }

        internal static string FormHandleError_MailSent
        {
            get
            {
                return ResourceManager.GetString(StringTable.GetResourceString(504150), resourceCulture);
            }
        }

        internal static string FormHandleError_ShowDetails
        {
            get
            {
                return ResourceManager.GetString(StringTable.GetResourceString(504199), resourceCulture);
            }
        }

        internal static string FormHandleException_CanNotContinue
        {
            get
            {
                return ResourceManager.GetString(StringTable.GetResourceString(504254), resourceCulture);
            }
        }

        internal static string FormHandleException_Continue
        {
            get
            {
                return ResourceManager.GetString(StringTable.GetResourceString(504323), resourceCulture);
            }
        }
    } // class
} // namespace
