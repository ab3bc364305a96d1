/*
 * Exposes login, PIN, configuration and encryption values as typed static properties over the
 * shared Xamarin.Forms Application.Current.Properties dictionary. Most getters return a default
 * ("", false, DateTime.MinValue or null) when their key is absent. Setters only write the
 * in-memory dictionary; values reach storage only when Save or the EncryptionSalt setter calls
 * SavePropertiesAsync. AppConfiguration is held as JSON in the dictionary and also cached as a
 * parsed object, and Clear blanks the login keys and that cache together. Application.Current must
 * exist before any member is first used, because the static constructor reads it.
 */
using MiraDor.Service.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiraDor.Helpers
{
    public class Settings
    {
        /// <summary>
        /// Holds the application's own property dictionary, so every write here changes the values
        /// that SavePropertiesAsync persists.
        /// </summary>
        static IDictionary<string, object> _properties;

        /// <summary>
        /// Runs once, on first use of Settings, and resets both PIN entry keys to empty strings, so
        /// PIN input loaded from earlier storage is discarded.
        /// </summary>
        static Settings()
        {
            _properties = Xamarin.Forms.Application.Current.Properties;

            _properties["MyBroker_EnteredPin"] = "";
            _properties["MyBroker_ConfirmedPin"] = "";
        }

        /// <summary>
        /// Null here means not yet loaded, missing, too short, unreadable, or cleared; only a
        /// successful parse or the setter fills it.
        /// </summary>
        private static AppConfiguration _appInstance;
        public static AppConfiguration AppConfiguration
        {
            get
            {
                // The parsed configuration is cached; the setter replaces the cached instance.
                if (_appInstance == null)
                {
                    try
                    {
                        string json = _properties.ContainsKey("MyBroker_AppConfiguration") ? (string)_properties["MyBroker_AppConfiguration"] : "";
                        // Text of 10 characters or fewer counts as no configuration; the cache
                        // then stays null, so the next get reads the dictionary again.
                        if (json.Length > 10)
                        {
                           _appInstance = JsonConvert.DeserializeObject<AppConfiguration>(json);
                        }
                        else
                        {
                            _appInstance = null;
                           
                        }
                    }
                    catch (Exception)
                    {
                        // A non-string stored value, malformed JSON, or the null that Clear stores
                        // (json.Length then throws) all end here with null, and the cache stays
                        // empty.
                        return null;
                    }
                }
                return _appInstance;
            }
            set
            {
                // Setting null serialises to the text "null", which is 4 characters and so reads
                // back as null through the length check.
                var json = JsonConvert.SerializeObject(value);
                _properties["MyBroker_AppConfiguration"] = json;
                _appInstance = value;

            }
        }
        public static string UserName
        {
            get
            {
                if (!_properties.ContainsKey("MyBroker_UserName"))
                {
                    return "";
                }
                // ToString is used here while the other string getters cast, so a non-string
                // stored value yields its text instead of throwing.
                return _properties["MyBroker_UserName"].ToString();
            }
            set
            {
                _properties["MyBroker_UserName"] = value;
            }
        }

        public static string UserPassword
        {
            get
            {
                if (!_properties.ContainsKey("MyBroker_UserPassword"))
                {
                    return "";

                }
                return (string)_properties["MyBroker_UserPassword"];
            }
            set
            {
                _properties["MyBroker_UserPassword"] = value;
            }
        }

        public static bool RememberMe
        {
            get
            {
                if (_properties.ContainsKey("PolicyHolderDemo_RememberMe"))
                {
                    // Clear stores an empty string under this key, so a non-bool value is
                    // expected; it is overwritten with false and false is returned.
                    if (_properties["PolicyHolderDemo_RememberMe"] is bool)
                        return (bool)_properties["PolicyHolderDemo_RememberMe"];
                    else
                    {
                        RememberMe = false;
                        return false;
                    }
                }

                // A missing key is written as false, so reading RememberMe creates the entry.
                RememberMe = false;
                return false;
            }
            set
            {
                _properties["PolicyHolderDemo_RememberMe"] = value;
            }
        }
        public static string UserRole
        {
            get
            {
                if (!_properties.ContainsKey("MyBroker_UserRole"))
                {
                    return "";

                }
                return (string)_properties["MyBroker_UserRole"];
            }
            set
            {
                _properties["MyBroker_UserRole"] = value;
            }
        }
        public static string UserPIN
        {
            get
            {
                if (!_properties.ContainsKey("MyBroker_UserPIN"))
                {
                    return "";

                }
                return (string)_properties["MyBroker_UserPIN"];
            }
            set
            {
                _properties["MyBroker_UserPIN"] = value;
            }
        }
        public static DateTime TimeOfLogin
        {
            get
            {
                if (!_properties.ContainsKey("MyBroker_TimeOfLogin"))
                {
                    return DateTime.MinValue;

                }
                // Unboxing cast that throws unless the stored value is a DateTime; Clear stores
                // DateTime.MinValue, which matches the missing-key default.
                return (DateTime)_properties["MyBroker_TimeOfLogin"];
            }
            set
            {
                _properties["MyBroker_TimeOfLogin"] = value;
            }
        }


        public static byte[] EncryptionSalt
        {
            get
            {
                var saltResult = _properties.ContainsKey("MyBroker_EncryptionSalt") ? (byte[])_properties["MyBroker_EncryptionSalt"] : null;
                // The first read stores the 16 bytes from CryptoHelper.CreateSalt through the
                // setter, so later reads return the same bytes; Clear does not touch this key.
                if (saltResult == null)
                {
                    var newSalt = CryptoHelper.CreateSalt(16);
                    EncryptionSalt = newSalt;
                    return newSalt;
                }
                else
                {
                    return saltResult;
                }

            }
            protected set
            {
                _properties["MyBroker_EncryptionSalt"] = value;

                // Unlike the other setters this one persists at once, but the task is not awaited,
                // so the getter can return before saving finishes.
                Xamarin.Forms.Application.Current.SavePropertiesAsync();
            }
        }



        public static string EncryptionKey
        {
            get
            {
                return "SECRETKEY";
            }
        }

        /// <summary>
        /// EnteredPin and ConfirmedPin are reset by the static constructor, not by Clear.
        /// </summary>
        internal static string EnteredPin
        {
            get
            {
                if (!_properties.ContainsKey("MyBroker_EnteredPin"))
                {
                    return "";

                }
                return (string)_properties["MyBroker_EnteredPin"];


            }
            set
            {
                _properties["MyBroker_EnteredPin"] = value;
            }
        }

        internal static string ConfirmedPin
        {
            get
            {
                if (!_properties.ContainsKey("MyBroker_ConfirmedPin"))
                {
                    return "";

                }
                return (string)_properties["MyBroker_ConfirmedPin"];
            }
            set
            {
                _properties["MyBroker_ConfirmedPin"] = value;
            }
        }
        

        
        /// <summary>
        /// Overwrites only keys that already exist, storing blanks rather than removing them, and
        /// nothing is persisted until Save runs.
        /// </summary>
        public static void Clear()
        {
            if (_properties.ContainsKey("MyBroker_UserName"))
            {
                _properties["MyBroker_UserName"] = "";
            }
            if (_properties.ContainsKey("MyBroker_UserPassword"))
            {
                _properties["MyBroker_UserPassword"] = "";
            }
            if (_properties.ContainsKey("PolicyHolderDemo_RememberMe"))
            {
                _properties["PolicyHolderDemo_RememberMe"] = "";
            }
            if (_properties.ContainsKey("MyBroker_UserRole"))
            {
                _properties["MyBroker_UserRole"] = "";
            }
            if (_properties.ContainsKey("MyBroker_UserPIN"))
            {
                _properties["MyBroker_UserPIN"] = "";
            }
            if (_properties.ContainsKey("MyBroker_TimeOfLogin"))
            {
                _properties["MyBroker_TimeOfLogin"] = DateTime.MinValue;
            }
            if (_properties.ContainsKey("MyBroker_AppConfiguration"))
            {
                // The instance cached by the AppConfiguration getter is dropped as well.
                _properties["MyBroker_AppConfiguration"] = null;
                _appInstance = null;
            }
            // No property in this class reads this key, but it is blanked along with the others.
            if (_properties.ContainsKey("MyBroker_UserLinks"))
            {
                _properties["MyBroker_UserLinks"] = null;
            }
        }

        /// <summary>
        /// Being async void, callers cannot await completion or catch its exceptions; it returns at
        /// the first incomplete await.
        /// </summary>
        public static async void Save()
        {
            await Xamarin.Forms.Application.Current.SavePropertiesAsync();
        }
    }
}
