/*
 * Exposes store identity and contact details as read-only properties over a host configuration
 * object. The constructor fetches the session's "Configuration" property once through
 * QSSession.Get. Each getter then reads one named property from that object by reflection on every
 * access and casts the result to string or int.
 */
using System;
using System.Windows.Forms;

namespace QSRulesInterface
{
    public class QSConfiguration
    {
        /// <summary>
        /// Host configuration object held for the wrapper's lifetime; getters query it on every
        /// call, so they return whatever the host reports at that moment.
        /// </summary>
        private Object config;
        private QSSession thisQS;

        public string storeName
        {
            get
            {
                return (string)QSSession.Get(config, "StoreName", null);
            }
        }
        public string storeAddress
        {
            get
            {
                return (string)QSSession.Get(config, "StoreAddress1", null);
            }
        }
        public string storeAddress2
        {
            get
            {
                return (string)QSSession.Get(config, "StoreAddress2", null);
            }
        }
        public string storeCity
        {
            get
            {
                return (string)QSSession.Get(config, "StoreCity", null);
            }
        }
        public string storeState
        {
            get
            {
                return (string)QSSession.Get(config, "StoreState", null);
            }
        }
        public string storeCountry
        {
            get
            {
                return (string)QSSession.Get(config, "StoreCountry", null);
            }
        }
        public string storeFax
        {
            get
            {
                return (string)QSSession.Get(config, "StoreFax", null);
            }
        }
        public string storeZip
        {
            get
            {
                return (string)QSSession.Get(config, "StoreZip", null);
            }
        }
        public string storePhone
        {
            get
            {
                return (string)QSSession.Get(config, "StorePhone", null);
            }
        }
        public int storeID
        {
            get
            {
                // This is a direct unboxing cast, so it throws if the host returns null or a boxed
                // type other than int, such as a double.
                return (int)QSSession.Get(config, "StoreID", null);
            }
        }
        public string storeEmail
        {
            get
            {
                return (string)QSSession.Get(config, "StoreEmail", null);
            }
        }

        public QSConfiguration(QSSession qs)
        {
            thisQS = qs;
            // The null argument array reads the property without index arguments.
            config = (QSSession.Get(qs.Session, "Configuration", null));
        }
    }
}
