namespace ActionEnumeration
{
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class LocalizedStrings2 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedStrings2() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tordaza.BowTieXP.Forms.ModuleActualProbability.Resources", typeof(LocalizedStrings2).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go To.
        /// </summary>
        internal static string Qdetailsbarslistview_GoTo {
            get {
                return ResourceManager.GetString("qdetailsbarslistview_GoTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QUESTION and ANSWER details.
        /// </summary>
        internal static string QuestionResultDetailsForm_QuestionAnswerDetails {
            get {
                return ResourceManager.GetString("QuestionResultDetailsForm_QuestionAnswerDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range Filter.
        /// </summary>
        internal static string QuestionResultRangeFilterControl_RangeFilter {
            get {
                return ResourceManager.GetString("QuestionResultRangeFilterControl_RangeFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn off Range Filtering.
        /// </summary>
        internal static string QuestionResultRangeFilterControl_TurnOffRangeFiltering {
            get {
                return ResourceManager.GetString("QuestionResultRangeFilterControl_TurnOffRangeFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference.
        /// </summary>
        internal static string SimpleBarDetailsForm_Reference {
            get {
                return ResourceManager.GetString("SimpleBarDetailsForm_Reference", resourceCulture);
            }
        }
    }
}
