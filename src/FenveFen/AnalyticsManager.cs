/*
 * Sends each analytics event to several back ends and keeps no state between calls. LogEvent adds
 * a game-mode suffix to screen events and writes a debug line. It then passes the same event and
 * message to the Google Analytics, Firebase and Unity Analytics routines, in that order. Each
 * routine maps the event enum to its own naming: Google Analytics gets a category and action pair,
 * and Unity Analytics gets an event name plus a parameter dictionary. Level-complete messages are
 * parsed from semicolon-separated key:value text into typed Unity parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using PromoPlugin;

namespace FenveFen {
    public static class AnalyticsManager {

        private const int event_name_limit = 40;

        /// <summary>
        /// _message carries the screen name for LogScreen, free text for Custom, a URL label for
        /// OpenPromo, an error text for the ad events, and key:value pairs for LevelComplete.
        /// </summary>
        public static void LogEvent(AnalyticsEvents _event, string _message = "") {

            if (_event == AnalyticsEvents.LogScreen) {
                // GetGameMode returns either an empty string or "_N", so the screen name gains a
                // suffix only for a positive mode.
                _message += GetGameMode();
            }

            LogMessage("LogEvent ( " + _event + ", " + _message + " )");

            LogGoogleAnalyticsEvent(_event, _message);
            LogFirebaseEvent(_event, _message);
            LogUnityEvent(_event, _message);
        }

        static void LogGoogleAnalyticsEvent(AnalyticsEvents _event, string _message) {
            // With no GoogleAnalytics instance the whole Google Analytics branch is skipped, and
            // the other back ends still receive the event.
            if (GoogleAnalytics.Instance != null) {
                string event_type = null;
                string event_name = null;
                // Every Google Analytics event goes out with an empty label and a value of 0.
                string event_label = string.Empty;
                int value = 0;

                switch (_event) {
                    case AnalyticsEvents.LogScreen:
                        // Screen views go through LogScreen directly; event_type stays null, so
                        // the event guard below sends nothing further.
                        GoogleAnalytics.Instance.LogScreen(_message);
                        break;

                    case AnalyticsEvents.Custom:
                        event_type = _event.ToString();
                        event_name = _message;
                        break;

                    case AnalyticsEvents.StartApplication:
                    case AnalyticsEvents.CloseApplication:
                        event_type = _event.ToString();
                        event_name = _event.ToString();
                        break;

                    case AnalyticsEvents.BannerClicked:
                        event_type = "AdMob Clicks";
                        event_name = "Banner clicked";
                        break;

                    case AnalyticsEvents.InterstitialClicked:
                        event_type = "AdMob Clicks";
                        event_name = "Interstitial clicked";
                        break;

                    case AnalyticsEvents.OpenPub:
                        event_type = "Promo";
                        event_name = "OpenURL " + ServiceUtils.GetPlatformName(-1) + ": MoreGames";
                        break;

                    case AnalyticsEvents.OpenPromo:
                        event_type = "Promo";
                        event_name = "OpenURL " + ServiceUtils.GetPlatformName(-1) + ": " + _message;
                        break;

                    case AnalyticsEvents.NeatPlugError:
                        event_type = "Ads";
                        event_name = "NeatPlugError: " + _message;
                        break;

                    case AnalyticsEvents.HomeAdsError:
                        event_type = "Ads";
                        event_name = "HomeAdsError: " + _message;
                        break;

                    case AnalyticsEvents.LevelComplete:
                        event_type = "LevelComplete";
                        event_name = _message;
                        break;
                }

                // Enum values without a case reach this guard with both strings null and are
                // dropped. A Custom event with an empty message is dropped here too.
                if (!string.IsNullOrEmpty(event_type) && !string.IsNullOrEmpty(event_name)) {
                    GoogleAnalytics.Instance.LogEvent(event_type, event_name, event_label, value);
                }
            }
        }

        static void LogFirebaseEvent(AnalyticsEvents _event, string _message) {

        }

        static void LogUnityEvent(AnalyticsEvents _event, string _message) {

            // A fresh parameter map is built on every call, and events without parameters send it
            // empty.
            Dictionary<string, object> map = new Dictionary<string, object>();
            string event_name = null;

            switch (_event) {
                case AnalyticsEvents.LogScreen:
                    event_name = _event.ToString();
                    map.Add("screen", _message);
                    break;

                case AnalyticsEvents.Custom:
                    event_name = _event.ToString();
                    map.Add("message", _message);

                    break;

                case AnalyticsEvents.StartApplication:
                case AnalyticsEvents.CloseApplication:
                case AnalyticsEvents.BannerClicked:
                case AnalyticsEvents.InterstitialClicked:
                    event_name = _event.ToString();
                    break;

                    #region neat_plug analytics logging
                case AnalyticsEvents.OpenPub:
                    event_name = "Promo";
                    map.Add("MoreGames " + ServiceUtils.GetPlatformName(-1), _message);
                    break;

                case AnalyticsEvents.OpenPromo:
                    event_name = "Promo";
                    map.Add("OpenURL " + ServiceUtils.GetPlatformName(-1), _message);
                    break;

                case AnalyticsEvents.NeatPlugError:
                    event_name = "Ads";
                    map.Add("NeatPlugError", _message);
                    break;

                case AnalyticsEvents.HomeAdsError:
                    event_name = "Ads";
                    map.Add("HomeAdsError", _message);
                    break;
                #endregion

                #region custom analytics logging
                case AnalyticsEvents.LevelComplete:
                    event_name = _event.ToString();
                    // Parsing example for "score:12.5;time:30;mode:hard": score becomes float
                    // 12.5, time becomes float 30 because the float parse is tried first and
                    // accepts whole numbers, and mode stays the string "hard".
                    string[] msg = _message.Split(';');
                    for (int i = 0; i < msg.Length; i++) {

                        if (!string.IsNullOrEmpty(msg[i])) {
                            int d = msg[i].IndexOf(':');
                            // Splits at the first colon only, so "a:b:c" gives key "a" and value
                            // "b:c". Items with an empty key (":5"), an empty value ("a:") or no
                            // colon are skipped.
                            if (d > 0 && d < msg[i].Length - 1) { 
                                string key = msg[i].Substring(0, d);
                                string value_str = msg[i].Substring(d + 1);
                                object value_obj;
                                float value_float = 0.0f;
                                int value_int = 0;
                                // Parsing with the invariant culture means "12.5" reads as 12.5
                                // whatever the device locale is.
                                if (float.TryParse(value_str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value_float)) {
                                    value_obj = value_float;
                                    LogMessage(event_name + " param " + key + " is float");

                                } else if (int.TryParse(value_str, out value_int)) {
                                    value_obj = value_int;
                                    LogMessage(event_name + " param " + key + " is int");
                                } else {
                                    value_obj = value_str;
                                    LogMessage(event_name + " param " + key + " is string");
                                }
                                // Dictionary.Add throws on a repeated key, so a message such as
                                // "a:1;a:2" raises an ArgumentException before any event is sent.
                                map.Add(key, value_obj);
                            }
                        }
                    }
                    break;
                #endregion

            }

            // event_name is still null for enum values without a case, and those are not sent to
            // Unity Analytics.
            if (!string.IsNullOrEmpty(event_name)) {
                Analytics.CustomEvent(event_name, map);
            }
        }

        #region custom analytics logging

        /// <summary>
        /// Builds the suffix "_N" for a positive mode N, for example 2 gives "_2", and an empty
        /// string for zero or a negative mode.
        /// </summary>
        public static string GetGameMode() {
            string result = string.Empty;
            int game_mode = 0;
            if (game_mode > 0) {
                result = "_" + game_mode;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Every message gets the class prefix. Errors are always written, while normal messages
        /// appear only when analytics_manager_debug is set in the project settings.
        /// </summary>
        static void LogMessage(string message, bool error = false) {
            message = "AnalyticsManager :: " + message;
            if (error) {
                Debug.LogError(message);
            } else {
                if (ProjectSettingsManager.settings.analytics_manager_debug) {
                    Debug.Log(message);
                }
            }
        }

    }
}
