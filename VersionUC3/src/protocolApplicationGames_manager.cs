/*
 * Maps the games manager settings element and its selected-games child onto plain properties for
 * XmlSerializer. The manager holds the list of game entries, install path, update intervals and
 * flags, plus nested selectedGames and schedule objects that are null until their elements appear.
 * Nothing validates or links the values, for example current_game and active_game are not checked
 * against the games list. Property declaration order sets the element order when the object is
 * written back out.
 */
namespace VersionUC3
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationGames_manager {
        
        private protocolApplicationGames_managerGame[] gamesField;
        
        private string default_install_pathField;
        
        /// <summary>
        /// Interval and threshold settings are uint, so negative numbers in the XML fail to
        /// deserialize and a missing element leaves 0.
        /// </summary>
        private uint game_update_intervalField;
        
        private uint content_update_intervalField;
        
        /// <summary>
        /// Boolean elements follow the XML schema boolean form, so true, false, 1 and 0 parse while
        /// other text such as yes makes deserialization throw; absent elements leave false.
        /// </summary>
        private bool start_auto_importField;
        
        /// <summary>
        /// Stored as free text; nothing here ties it to an id in the games array.
        /// </summary>
        private string current_gameField;
        
        private string active_gameField;
        
        /// <summary>
        /// The element name is taken verbatim from the property, so the XML must spell it
        /// selectedGames with that exact case.
        /// </summary>
        private protocolApplicationGames_managerSelectedGames selectedGamesField;
        
        private uint update_check_thresholdField;
        
        private bool background_installationField;
        
        private protocolApplicationGames_managerSchedule scheduleField;
        
        /// <summary>
        /// Read from a games wrapper element containing one game element per entry;
        /// IsNullable=false means null entries are never written with xsi:nil.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("game", IsNullable=false)]
        public protocolApplicationGames_managerGame[] games {
            get {
                return this.gamesField;
            }
            set {
                this.gamesField = value;
            }
        }
        
        public string default_install_path {
            get {
                return this.default_install_pathField;
            }
            set {
                this.default_install_pathField = value;
            }
        }
        
        public uint game_update_interval {
            get {
                return this.game_update_intervalField;
            }
            set {
                this.game_update_intervalField = value;
            }
        }
        
        public uint content_update_interval {
            get {
                return this.content_update_intervalField;
            }
            set {
                this.content_update_intervalField = value;
            }
        }
        
        public bool start_auto_import {
            get {
                return this.start_auto_importField;
            }
            set {
                this.start_auto_importField = value;
            }
        }
        
        public string current_game {
            get {
                return this.current_gameField;
            }
            set {
                this.current_gameField = value;
            }
        }
        
        public string active_game {
            get {
                return this.active_gameField;
            }
            set {
                this.active_gameField = value;
            }
        }
        
        public protocolApplicationGames_managerSelectedGames selectedGames {
            get {
                return this.selectedGamesField;
            }
            set {
                this.selectedGamesField = value;
            }
        }
        
        public uint update_check_threshold {
            get {
                return this.update_check_thresholdField;
            }
            set {
                this.update_check_thresholdField = value;
            }
        }
        
        public bool background_installation {
            get {
                return this.background_installationField;
            }
            set {
                this.background_installationField = value;
            }
        }
        
        public protocolApplicationGames_managerSchedule schedule {
            get {
                return this.scheduleField;
            }
            set {
                this.scheduleField = value;
            }
        }
    }

    /// <summary>
    /// Holds three string entries keyed by the element names WOT, WOWS and WOWP; XML names are case
    /// sensitive, so lowercase variants would be ignored and leave the properties null.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplicationGames_managerSelectedGames {
        
        private string wOTField;
        
        private string wOWSField;
        
        private string wOWPField;
        
        public string WOT {
            get {
                return this.wOTField;
            }
            set {
                this.wOTField = value;
            }
        }
        
        public string WOWS {
            get {
                return this.wOWSField;
            }
            set {
                this.wOWSField = value;
            }
        }
        
        public string WOWP {
            get {
                return this.wOWPField;
            }
            set {
                this.wOWPField = value;
            }
        }
    }
}
