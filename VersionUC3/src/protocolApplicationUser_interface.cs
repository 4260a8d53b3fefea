/*
 * Maps the user interface settings element onto flags, one interval and a nested main window
 * object for XmlSerializer. Booleans default to false and the interval to 0 whenever their
 * elements are missing, so a sparse XML file silently turns those options off. The main window
 * part nests a list of placements whose items reuse the main_window element name, giving
 * main_window, then placements, then repeated main_window elements. Properties do no validation
 * and declaration order sets the element order on output.
 */
namespace VersionUC3
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationUser_interface {
        
        /// <summary>
        /// Each bool here must be written as true, false, 1 or 0 in the XML; other text aborts
        /// deserialization.
        /// </summary>
        private bool disable_bg_mode_notificationField;
        
        private bool exit_on_closeField;
        
        private bool minimize_on_launch_gameField;
        
        private bool disable_tooltip_divergence_languagesField;
        
        /// <summary>
        /// uint, so only non-negative whole numbers up to 4294967295 parse.
        /// </summary>
        private uint notification_show_intervalField;
        
        private bool news_url_input_availableField;
        
        private bool display_pc_load_notificationField;
        
        private bool show_survey_on_installation_cancelField;
        
        /// <summary>
        /// Null until a main_window element is present; code reading window state should check it
        /// before use.
        /// </summary>
        private protocolApplicationUser_interfaceMain_window main_windowField;
        
        public bool disable_bg_mode_notification {
            get {
                return this.disable_bg_mode_notificationField;
            }
            set {
                this.disable_bg_mode_notificationField = value;
            }
        }
        
        public bool exit_on_close {
            get {
                return this.exit_on_closeField;
            }
            set {
                this.exit_on_closeField = value;
            }
        }
        
        public bool minimize_on_launch_game {
            get {
                return this.minimize_on_launch_gameField;
            }
            set {
                this.minimize_on_launch_gameField = value;
            }
        }
        
        public bool disable_tooltip_divergence_languages {
            get {
                return this.disable_tooltip_divergence_languagesField;
            }
            set {
                this.disable_tooltip_divergence_languagesField = value;
            }
        }
        
        public uint notification_show_interval {
            get {
                return this.notification_show_intervalField;
            }
            set {
                this.notification_show_intervalField = value;
            }
        }
        
        public bool news_url_input_available {
            get {
                return this.news_url_input_availableField;
            }
            set {
                this.news_url_input_availableField = value;
            }
        }
        
        public bool display_pc_load_notification {
            get {
                return this.display_pc_load_notificationField;
            }
            set {
                this.display_pc_load_notificationField = value;
            }
        }
        
        public bool show_survey_on_installation_cancel {
            get {
                return this.show_survey_on_installation_cancelField;
            }
            set {
                this.show_survey_on_installation_cancelField = value;
            }
        }
        
        public protocolApplicationUser_interfaceMain_window main_window {
            get {
                return this.main_windowField;
            }
            set {
                this.main_windowField = value;
            }
        }
    }

    /// <summary>
    /// Describes main window state: one maximized flag plus a list of placement entries, each an
    /// item of the same nested type.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationUser_interfaceMain_window {
        
        private bool maximizedField;
        
        private protocolApplicationUser_interfaceMain_windowMain_window[] placementsField;
        
        public bool maximized {
            get {
                return this.maximizedField;
            }
            set {
                this.maximizedField = value;
            }
        }
        
        /// <summary>
        /// Each array entry is read from a main_window element inside the placements wrapper, so
        /// the inner main_window items are distinct from the outer main_window element that holds
        /// this object; null entries are never written as xsi:nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("main_window", IsNullable=false)]
        public protocolApplicationUser_interfaceMain_windowMain_window[] placements {
            get {
                return this.placementsField;
            }
            set {
                this.placementsField = value;
            }
        }
    }
}
