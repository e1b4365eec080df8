/*
 * Defines four authenticated web handlers for feature licensing. FeatureMapHandler returns the
 * feature dictionary it was given, inside a JSON success envelope. FeatureUnlockHandler,
 * SilverUnlockHandler and LicenceUnlinkHandler follow one flow in their alternate method. They
 * read the UTF-8 request body and parse it as LicenceKeyJson. They refuse with a not-licensed
 * failure when the device licence is unset or in demo, and otherwise call the feature or
 * collection and wrap its result in a success or failure envelope. Each handler keeps the objects
 * passed to its constructor and reads them through its getters when a request arrives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.RAD.Common.Interfaces.ExtensionDevice;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// Overrides only the main method, so this handler's own output is the feature map and nothing
    /// else.
    /// </summary>
    sealed class FeatureMapHandler : AuthenticatedListHandler
    {
        private LcBaseExtension _driver;
        /// <summary>
        /// The dictionary is held by reference as passed in, so features its owner adds or changes
        /// after construction appear in later responses.
        /// </summary>
        private Dictionary<string, LCFeature> _features;
        public FeatureMapHandler(Dictionary<string, LCFeature> features, LcBaseExtension driver, string contentType, string actionName, CwsServerHost server, AccessOptions options = null) : base(driver, contentType, actionName, server, options)
        {
            // The driver also goes to the base constructor; the reference kept here is what
            // GetServer returns.
            SetExtension(driver);
            SetFeatures(features);
        }
        public LcBaseExtension GetServer()
        {
            return _driver;
        }

        public void SetExtension(LcBaseExtension driver)
        {
            _driver = driver;
        }

        public Dictionary<string, LCFeature> GetFeatures()
        {
            return _features;
        }

        public void SetFeatures(Dictionary<string, LCFeature> features)
        {
            _features = features;
        }

        protected override void HandleMainMethod()
        {
            GetResponse().StatusCode = 200;
            GetResponse().ContentType = DriversCommonMetadata.appJsonMimeType;
            // Data serializes as a JSON object whose property names are the dictionary's string
            // keys, with each LCFeature as the value.
            string returnString = JsonConvert.SerializeObject(new JsonResponse {
                Status = ResponseStatus.Success,
                Data = GetFeatures()
                },
                Formatting.Indented);
            GetResponse().Write(returnString, true);
        }
    }

    /// <summary>
    /// Unlocks one feature with a key posted in the request body, but only while the device itself
    /// holds a full, non-demo licence.
    /// </summary>
    sealed class FeatureUnlockHandler : AuthenticatedListHandler
    {
        private LcBaseExtension _driver;
        private ILCLicence _licence;
        private LCFeature _feature;

        public FeatureUnlockHandler(LCFeature feature, LcBaseExtension driver, ILCLicence licence, string contentType, string actionName, CwsServerHost server, AccessOptions options = null) : base(driver, contentType, actionName, server, options)
        {
            SetExtension(driver);
            SetFeature(feature);
            SetLicence(licence);
        }
        public LcBaseExtension GetServer()
        {
            return _driver;
        }

        public void SetExtension(LcBaseExtension driver)
        {
            _driver = driver;
        }

        public ILCLicence GetLicence()
        {
            return _licence;
        }

        /// <summary>
        /// The licence can be replaced after construction, and the next request checks against the
        /// new object.
        /// </summary>
        public void SetLicence(ILCLicence licence)
        {
            _licence = licence;
        }

        public LCFeature GetFeature()
        {
            return _feature;
        }

        public void SetFeature(LCFeature feature)
        {
            _feature = feature;
        }

        protected override void HandleAltMethod()
        {
            // A request without route data gets no body from this method.
            if (GetRequest().RouteData != null)
            {
                try
                {
                    using (Stream inputStreamBody = GetRequest().InputStream)
                    {
                        using (StreamReader reader = new StreamReader(inputStreamBody, Encoding.UTF8))
                        {
                            string result = reader.ReadToEnd();
                            CrestronConsole.PrintLine(StringDecryptor.Decrypt("rpQh"), result);
                            // An empty body deserializes to null. On the licensed path below, that
                            // null is dereferenced, and the general catch then answers with the
                            // unhandled-error page.
                            var x = JsonConvert.DeserializeObject<LicenceKeyJson>(result);
                            // This is the licensing gate. When Iset is false or a demo is running,
                            // the feature is not tried, and the client gets DeviceNotLicencedError
                            // as Data in a failure envelope.
                            if (!GetLicence().Iset || GetLicence().DemoActive) //if not unlocked
                            {
                                GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                {
                                    Status = ResponseStatus.Failure,
                                    Data = LCExtensionErrorStrings.DeviceNotLicencedError
                                },
                                Formatting.Indented), true);
                            }
                            else
                            {
                                // The feature receives the posted key and the device's own licence
                                // key. In both branches below the whole result object is returned
                                // as Data; only Status differs.
                                var r = GetFeature().TryUnlock(x.LicenceKey, GetLicence().LicenceKey);
                                if (r.Success)
                                {
                                    GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                    {
                                        Status = ResponseStatus.Success,
                                        Data = r
                                    },
                                    Formatting.Indented), true);
                                }
                                else
                                {
                                    GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                    {
                                        Status = ResponseStatus.Failure,
                                        Data = r
                                    },
                                    Formatting.Indented), true);
                                }
                            }
                        }
                    }
                }
                catch (JsonSerializationException ex)
                {
                    // Serialization errors are reported as a JSON message, with the exception
                    // formatted into HttpPostRequestError.
                    SendJsonMessage(string.Format(LCExtensionErrorStrings.HttpPostRequestError, ex)); //specific error handling for faulty JSON parsing/unexpected results
                }
                catch (Exception ex)
                {
                    // Any other exception, such as a null licence or feature reached through the
                    // getters, produces an error page that still carries status 200.
                    SendErrorPage(200, LCExtensionErrorStrings.UnhandledError, ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same flow as FeatureUnlockHandler, but the key is tried against a whole
    /// FeatureCollection through TryUnlockSilver instead of a single feature.
    /// </summary>
    sealed class SilverUnlockHandler : AuthenticatedListHandler
    {
        private LcBaseExtension _driver;
        private FeatureCollection _feature;
        private ILCLicence _licence;

        public SilverUnlockHandler(FeatureCollection feature, LcBaseExtension driver, ILCLicence licence, string contentType, string actionName, CwsServerHost server, AccessOptions options = null) : base(driver, contentType, actionName, server, options)
        {
            SetExtension(driver);
            SetFeatures(feature);
            SetLicence(licence);
        }
        public LcBaseExtension GetServer()
        {
            return _driver;
        }

        public void SetExtension(LcBaseExtension driver)
        {
            _driver = driver;
        }

        public FeatureCollection GetFeatures()
        {
            return _feature;
        }

        public void SetFeatures(FeatureCollection feature)
        {
            _feature = feature;
        }

        public ILCLicence GetLicence()
        {
            return _licence;
        }

        public void SetLicence(ILCLicence licence)
        {
            _licence = licence;
        }

        protected override void HandleAltMethod()
        {
            // As in the single-feature unlock, nothing is written when route data is null.
            if (GetRequest().RouteData != null)
            {
                try
                {
                    using (Stream inputStreamBody = GetRequest().InputStream)
                    {
                        using (StreamReader reader = new StreamReader(inputStreamBody, Encoding.UTF8))
                        {
                            string result = reader.ReadToEnd();
                            CrestronConsole.PrintLine(StringDecryptor.Decrypt("rpQh"), result);
                            var x = JsonConvert.DeserializeObject<LicenceKeyJson>(result);

                            // This gate matches the single-feature unlock: an unset or demo
                            // licence stops the request before the collection is touched.
                            if (!GetLicence().Iset || GetLicence().DemoActive) //if not unlocked
                            {
                                GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                {
                                    Status = ResponseStatus.Failure,
                                    Data = LCExtensionErrorStrings.DeviceNotLicencedError
                                },
                                Formatting.Indented), true);
                            }
                            else
                            {
                                // TryUnlockSilver receives the posted key and the device licence
                                // key. Its Success flag selects the envelope Status, while Data is
                                // always the full result.
                                var r = GetFeatures().TryUnlockSilver(x.LicenceKey, GetLicence().LicenceKey);
                                if (r.Success)
                                {
                                    GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                    {
                                        Status = ResponseStatus.Success,
                                        Data = r
                                    },
                                    Formatting.Indented), true);
                                }
                                else
                                {
                                    GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                    {
                                        Status = ResponseStatus.Failure,
                                        Data = r
                                    },
                                    Formatting.Indented), true);
                                }
                            }
                        }
                    }
                }
                catch (JsonSerializationException ex)
                {
                    SendJsonMessage(string.Format(LCExtensionErrorStrings.HttpPostRequestError, ex)); //specific error handling for faulty JSON parsing/unexpected results
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions become an error page with status 200 and the exception
                    // message.
                    SendErrorPage(200, LCExtensionErrorStrings.UnhandledError, ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Unlinks a feature once the device licence check passes, and reports the platform operation
    /// result to the client.
    /// </summary>
    sealed class LicenceUnlinkHandler : AuthenticatedListHandler
    {
        private LcBaseExtension _driver;
        private ILCLicence _licence;
        private LCFeature _feature;
        public LicenceUnlinkHandler(LCFeature feature, LcBaseExtension driver, ILCLicence licence, string contentType, string actionName, CwsServerHost server, AccessOptions options = null) : base(driver, contentType, actionName, server, options)
        {
            SetExtension(driver);
            SetFeature(feature);
            SetLicence(licence);
        }
        public LcBaseExtension GetServer()
        {
            return _driver;
        }

        public void SetExtension(LcBaseExtension driver)
        {
            _driver = driver;
        }

        public ILCLicence GetLicence()
        {
            return _licence;
        }

        public void SetLicence(ILCLicence licence)
        {
            _licence = licence;
        }

        public LCFeature GetFeature()
        {
            return _feature;
        }

        public void SetFeature(LCFeature feature)
        {
            _feature = feature;
        }

        protected override void HandleAltMethod()
        {
            if (GetRequest().RouteData != null)
            {
                try
                {
                    using (Stream inputStreamBody = GetRequest().InputStream)
                    {
                        using (StreamReader reader = new StreamReader(inputStreamBody, Encoding.UTF8))
                        {
                            string result = reader.ReadToEnd();
                            CrestronConsole.PrintLine(StringDecryptor.Decrypt("rpQh"), result);
                            JsonConvert.DeserializeObject<LicenceKeyJson>(result);
                            // The same licence gate as the unlock handlers applies before Unlink
                            // is reached.
                            if (!GetLicence().Iset || GetLicence().DemoActive) //if not unlocked
                            {
                                GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                {
                                    Status = ResponseStatus.Failure,
                                    Data = LCExtensionErrorStrings.DeviceNotLicencedError
                                },
                                Formatting.Indented), true);
                            }
                            else
                            {
                                // Unlink is called with null and returns an IOperationResult, so
                                // success is decided by ResultCode rather than by a Success flag
                                // as in the unlock handlers.
                                IOperationResult r = GetFeature().Unlink(null);
                                if (r.ResultCode == OperationResultCode.Success)
                                {
                                    GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                    {
                                        Status = ResponseStatus.Success,
                                        Data = r
                                    },
                                    Formatting.Indented), true);
                                }
                                else
                                {
                                    // On failure only the user message string is sent as Data,
                                    // while the success branch sends the whole result object.
                                    GetResponse().Write(JsonConvert.SerializeObject(new JsonResponse
                                    {
                                        Status = ResponseStatus.Failure,
                                        Data = r.UserMessage
                                    },
                                    Formatting.Indented), true);
                                }
                            }
                        }
                    }
                }
                catch (JsonSerializationException ex)
                {
                    SendJsonMessage(String.Format(LCExtensionErrorStrings.HttpPostRequestError, ex)); //specific error handling for faulty JSON parsing/unexpected results
                }
                catch (Exception ex)
                {
                    // Other exceptions, including a null feature or licence, produce an error page
                    // with status 200.
                    SendErrorPage(200, LCExtensionErrorStrings.UnhandledError, ex.Message);
                }
            }
        }
    }
}
