/*
 * Maps the application settings section of the protocol XML onto a plain property bag that
 * XmlSerializer fills when reading and walks when writing. Scalar settings sit directly on the
 * class, while larger groups such as localization, games, downloads, upcoming updates, user
 * interface and installed redistributables hang off it as child objects of their own types. There
 * is no logic and no validation: each property only stores and returns its backing field, so any
 * range or consistency rule is left to the serializer's type conversion and to whoever consumes
 * the values.
 */
namespace VersionUC3
{
    /// <summary>
    /// AnonymousType=true marks this as an unnamed nested type in the schema, so the serializer
    /// takes element names from the owning property rather than from this class name; Serializable
    /// and the designer category do not affect XML mapping.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class protocolApplication {
        
        /// <summary>
        /// The byte-typed settings accept only 0 to 255 in the XML; text outside that range or not
        /// a whole number makes deserialization throw instead of clamping, and an absent element
        /// leaves the field at 0.
        /// </summary>
        private byte max_fs_operation_retriesField;
        
        private byte fs_operation_retry_timeoutField;
        
        /// <summary>
        /// Filled from a list of value elements; stays null when the element is missing entirely.
        /// </summary>
        private byte[] net_operation_retry_intervalsField;
        
        private byte max_unpacking_threads_ssdField;
        
        private byte max_unpacking_threads_hddField;
        
        private byte lookahead_pieces_multiplierField;
        
        /// <summary>
        /// uint settings accept 0 up to 4294967295, so a negative number in the XML fails to
        /// deserialize rather than wrapping.
        /// </summary>
        private uint user_info_stat_event_send_intervalField;

        private uint last_user_pc_info_stat_timeField;

        /// <summary>
        /// String settings keep the element text as is; a missing element leaves null, while an
        /// empty element yields an empty string.
        /// </summary>
        private string common_test_participation_stateField;

        private uint showcase_update_intervalField;
        
        private string user_location_country_codeField;
        
        private uint entitlements_cache_expiration_timeField;
        
        private uint background_content_update_intervalField;
        
        private uint push_notifications_receive_intervalField;
        
        private byte push_notifications_queue_sizeField;
        
        private uint refresh_auth_token_intervalField;
        
        /// <summary>
        /// Each child-object field stays null unless its element appears in the XML, so callers
        /// must check before reaching into localization, games, download, update, interface or
        /// redistributable settings.
        /// </summary>
        private protocolApplicationLocalization_manager localization_managerField;
        
        private protocolApplicationGames_manager games_managerField;
        
        private protocolApplicationDownload_manager download_managerField;
        
        private protocolApplicationUpcoming_updates upcoming_updatesField;
        
        private protocolApplicationUser_interface user_interfaceField;
        
        private protocolApplicationInstalled_redistributables installed_redistributablesField;
        
        private uint payment_methods_update_intervalField;
        
        private uint missing_payment_methods_update_intervalField;
        
        /// <summary>
        /// Null when accepted_agreements is absent; an empty wrapper element gives an empty array
        /// instead.
        /// </summary>
        private protocolApplicationAgreement[] accepted_agreementsField;
        
        /// <summary>
        /// Every public property here is a plain pass-through to its backing field; when writing
        /// XML the serializer emits elements in the order these properties are declared, so
        /// reordering them changes the output layout.
        /// </summary>
        public byte max_fs_operation_retries {
            get {
                return this.max_fs_operation_retriesField;
            }
            set {
                this.max_fs_operation_retriesField = value;
            }
        }
        
        public byte fs_operation_retry_timeout {
            get {
                return this.fs_operation_retry_timeoutField;
            }
            set {
                this.fs_operation_retry_timeoutField = value;
            }
        }
        
        /// <summary>
        /// Serialized as a net_operation_retry_intervals wrapper holding one value element per
        /// byte, e.g. three retries become three value children in array order; IsNullable=false
        /// means no xsi:nil placeholder is ever written for an item, and each item must still parse
        /// as a byte.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute()]
        [System.Xml.Serialization.XmlArrayItemAttribute("value", IsNullable=false)]
        public byte[] net_operation_retry_intervals {
            get {
                return this.net_operation_retry_intervalsField;
            }
            set {
                this.net_operation_retry_intervalsField = value;
            }
        }
        
        public byte max_unpacking_threads_ssd {
            get {
                return this.max_unpacking_threads_ssdField;
            }
            set {
                this.max_unpacking_threads_ssdField = value;
            }
        }
        
        public byte max_unpacking_threads_hdd {
            get {
                return this.max_unpacking_threads_hddField;
            }
            set {
                this.max_unpacking_threads_hddField = value;
            }
        }
        
        public byte lookahead_pieces_multiplier {
            get {
                return this.lookahead_pieces_multiplierField;
            }
            set {
                this.lookahead_pieces_multiplierField = value;
            }
        }
        
        public uint user_info_stat_event_send_interval {
            get {
                return this.user_info_stat_event_send_intervalField;
            }
            set {
                this.user_info_stat_event_send_intervalField = value;
            }
        }

        public uint last_user_pc_info_stat_time {
            get {
                return this.last_user_pc_info_stat_timeField;
            }
            set {
                this.last_user_pc_info_stat_timeField = value;
            }
        }

        /// <summary>
        /// Kept as free text; nothing here limits it to a fixed set of states.
        /// </summary>
        public string common_test_participation_state {
            get {
                return this.common_test_participation_stateField;
            }
            set {
                this.common_test_participation_stateField = value;
            }
        }

        public uint showcase_update_interval {
            get {
                return this.showcase_update_intervalField;
            }
            set {
                this.showcase_update_intervalField = value;
            }
        }
        
        public string user_location_country_code {
            get {
                return this.user_location_country_codeField;
            }
            set {
                this.user_location_country_codeField = value;
            }
        }
        
        public uint entitlements_cache_expiration_time {
            get {
                return this.entitlements_cache_expiration_timeField;
            }
            set {
                this.entitlements_cache_expiration_timeField = value;
            }
        }
        
        public uint background_content_update_interval {
            get {
                return this.background_content_update_intervalField;
            }
            set {
                this.background_content_update_intervalField = value;
            }
        }
        
        public uint push_notifications_receive_interval {
            get {
                return this.push_notifications_receive_intervalField;
            }
            set {
                this.push_notifications_receive_intervalField = value;
            }
        }
        
        public byte push_notifications_queue_size {
            get {
                return this.push_notifications_queue_sizeField;
            }
            set {
                this.push_notifications_queue_sizeField = value;
            }
        }
        
        public uint refresh_auth_token_interval {
            get {
                return this.refresh_auth_token_intervalField;
            }
            set {
                this.refresh_auth_token_intervalField = value;
            }
        }
        
        /// <summary>
        /// Replacing this object swaps the whole localization group at once, since the serializer
        /// reads and writes it as a single nested element.
        /// </summary>
        public protocolApplicationLocalization_manager localization_manager {
            get {
                return this.localization_managerField;
            }
            set {
                this.localization_managerField = value;
            }
        }
        
        public protocolApplicationGames_manager games_manager {
            get {
                return this.games_managerField;
            }
            set {
                this.games_managerField = value;
            }
        }
        
        public protocolApplicationDownload_manager download_manager {
            get {
                return this.download_managerField;
            }
            set {
                this.download_managerField = value;
            }
        }
        
        public protocolApplicationUpcoming_updates upcoming_updates {
            get {
                return this.upcoming_updatesField;
            }
            set {
                this.upcoming_updatesField = value;
            }
        }
        
        public protocolApplicationUser_interface user_interface {
            get {
                return this.user_interfaceField;
            }
            set {
                this.user_interfaceField = value;
            }
        }
        
        public protocolApplicationInstalled_redistributables installed_redistributables {
            get {
                return this.installed_redistributablesField;
            }
            set {
                this.installed_redistributablesField = value;
            }
        }
        
        public uint payment_methods_update_interval {
            get {
                return this.payment_methods_update_intervalField;
            }
            set {
                this.payment_methods_update_intervalField = value;
            }
        }
        
        public uint missing_payment_methods_update_interval {
            get {
                return this.missing_payment_methods_update_intervalField;
            }
            set {
                this.missing_payment_methods_update_intervalField = value;
            }
        }
        
        /// <summary>
        /// With no XmlArray attribute the wrapper element takes the property name,
        /// accepted_agreements, and each entry inside it is an agreement element; order in the
        /// array matches order in the XML.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("agreement", IsNullable=false)]
        public protocolApplicationAgreement[] accepted_agreements {
            get {
                return this.accepted_agreementsField;
            }
            set {
                this.accepted_agreementsField = value;
            }
        }
    }
}
