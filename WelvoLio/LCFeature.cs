/*
 * Manages the licence state of one feature of an extension driver: it registers the feature's UI
 * properties on the driver, checks keys against a licence service or a stored hash, and then
 * unlocks or locks the feature. TryUnlock (reached directly, through SetLicenceKey or through
 * Relink) and CheckLicence lead to UnLock on success. UnLock updates and commits driver
 * properties, raises events, and for subscription features starts a check-in timer. The timer
 * callback CheckIn queries the service over the shared HttpClient, refreshes status text and a
 * failure counter, and can call Lock. Lock clears the state and stops the timer.
 */
namespace WelvoLio
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;

    using Crestron.RAD.Common.ExtensionMethods;
    using Crestron.RAD.Common.Interfaces.ExtensionDevice;
    using Crestron.RAD.DeviceTypes.ExtensionDevice;
    using Crestron.SimplSharp;

    using Newtonsoft.Json;

    public class LCFeature
    {
        /// <summary>
        /// One client shared by every instance, so each check-in reuses it instead of creating a
        /// new HttpClient per request.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Endpoint used only by licencereq; it is resolved once when the type is first
        /// initialised.
        /// </summary>
        private static readonly string checkinUrl = StringDecryptor.Decrypt("dWh0dHBzOi8vbGljZW5jZS5jaGlubmVyLmNvbS5hdS9TM1ZKQUNpY3lhMk9HbjZFQWEzdWo2ZXFXT0FtNnlseThmMDZlbnBBY21GdHZ6TjdGcmc0YTZTZTlHQg==");
        
        /// <summary>
        /// SetLicenceKey sends a key to TryUnlock only when it has exactly this many characters;
        /// shorter or longer input is stored and displayed but never checked.
        /// </summary>
        public const int LicenceKeyLength = 26;
        /// <summary>
        /// Set by StartCheckIn and disposed by StopCheckIn; it stays null until StartCheckIn has
        /// run.
        /// </summary>
        private Timer _checkInTimer;

        /// <summary>
        /// BuildProperties runs here, when only the driver and the two SKUs are set, so Name,
        /// FeatureLicenceKey and the flags it reads still hold their defaults and the properties
        /// register in the locked state; driver must not be null.
        /// </summary>
        public LCFeature(LcBaseExtension driver, string featureCollectionSku, string key)
        {
            Driver = driver;
            FeatureCollectionSKU = featureCollectionSku;
            FeatureSKU = key;
            BuildProperties();
        }

        /// <summary>
        /// Shape of each element in the JSON array returned by the check-in endpoint; the property
        /// names serve as the JSON field names during deserialization.
        /// </summary>
        public class CheckinResponse
        {
            /// <summary>
            /// Also used by licencereq as the fallback result, in which every field stays null, so
            /// a failed request reads as a status other than "ok".
            /// </summary>
            public CheckinResponse()
            {
                
            }
            private string _status;
            private string _status_code;
            private string _message;
            private string _licence_status;
            private string _licence_expire;
            private string _licence_start;
            private string _hash;
            public string status
            {
                get { return _status; }
                set { _status = value; }

            }
            public string status_code
            {
                get { return _status_code; }
                set { _status_code = value; }
            }
            public string message
            {
                get { return _message; }
                set { _message = value; }
            }
            public string licence_status
            {
                get { return _licence_status; }
                set { _licence_status = value; }
            }
            public string licence_expire
            {
                get { return _licence_expire; }
                set { _licence_expire = value; }
            }
            public string licence_start
            {
                get { return _licence_start; }
                set { _licence_start = value; }
            }
            public string hash
            {
                get { return _hash; }
                set { _hash = value; }
            }
        }

        /// <summary>
        /// A request whose URI is the given URL with four query values attached; the caller sets
        /// the HTTP method before sending.
        /// </summary>
        internal sealed class LicenceRequestMessage : HttpRequestMessage
        {
            public LicenceRequestMessage(string url, string code, string featureSku, string hardwareId, string licenceKey)
            {
                var uriBuilder = new UriBuilder(url);
                // An empty parsed collection is used because its ToString URL-encodes each value,
                // so keys with reserved characters survive in the query.
                var query = HttpUtility.ParseQueryString(string.Empty);
                query[StringDecryptor.Decrypt("ossz6rehOh+20DXaqg==")] = code;
                query[StringDecryptor.Decrypt("pdYz0bGuESGgyjXEsag6F7E=")] = featureSku;
                query["hardware_id"] = hardwareId;
                query[StringDecryptor.Decrypt("uc6/3ApkRAP+fKF=")] = licenceKey;
                // Assigning Query replaces any query already present in url.
                uriBuilder.Query = query.ToString();
                RequestUri = new Uri(uriBuilder.ToString());
            }
        }

        #region Members

        private string _featureCollectionSku;
        [JsonIgnore] private LcBaseExtension _driver;
        private string _featureSku;
        private string _name;
        private string _hash;
        private bool _unLocked;
        private bool _isSubScriptionBased;
        private string _driverLicenceKey;
        private string _featureLicenceKey;
        private bool _expired;
        /// <summary>
        /// Incremented by each failed check-in and reset to 0 by each successful one; CheckIn
        /// compares it with DaysToExpire and with 365.
        /// </summary>
        private int _failedCheckInCounter;

        #endregion

        public event EventHandler FeatureUnlocked;

        public event EventHandler FeatureLocked;

        public event EventHandler FeatureSubscriptionWarning;

        public event EventHandler FeatureSubscriptionFailedCheckinWarning;

        public event EventHandler FeatureSubscriptionExpired;

        /// <summary>
        /// Raised after every lock and unlock so a subscriber can persist the changed licence
        /// state.
        /// </summary>
        public event EventHandler FeatureSaveRequired;

        #region Properties

        public string FeatureCollectionSKU
        {
            get { return _featureCollectionSku; }
            set { _featureCollectionSku = value; }
        }

        /// <summary>
        /// Kept out of JSON so that serializing a feature does not also serialize the driver that
        /// owns it.
        /// </summary>
        [JsonIgnore]
        public LcBaseExtension Driver
        {
            get { return _driver; }
            set { _driver = value; }
        }

        public string FeatureSKU
        {
            get { return _featureSku; }
            set { _featureSku = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Holds the hash returned by the licence service, or the one passed to CheckLicence, which
        /// compares it with a locally generated hash.
        /// </summary>
        public string Hash
        {
            get { return _hash; }
            set { _hash = value; }
        }

        /// <summary>
        /// Set only through UnLock and Lock in this code, which also keep the driver properties in
        /// step.
        /// </summary>
        public bool UnLocked
        {
            get { return _unLocked; }
            set { _unLocked = value; }
        }

        public bool IsSubScriptionBased
        {
            get { return _isSubScriptionBased; }
            set { _isSubScriptionBased = value; }
        }

        public string DriverLicenceKey
        {
            get { return _driverLicenceKey; }
            set { _driverLicenceKey = value; }
        }

        public string FeatureLicenceKey
        {
            get { return _featureLicenceKey; }
            set { _featureLicenceKey = value; }
        }

        public bool Expired
        {
            get { return _expired; }
            set { _expired = value; }
        }

        /// <summary>
        /// Public with a setter, so a saved count can be restored and counting continues across
        /// restarts.
        /// </summary>
        public int FailedCheckInCounter
        {
            get { return _failedCheckInCounter; }
            set { _failedCheckInCounter = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers every UI property with its starting value; this must happen before any
        /// SetValueToProperty call uses the same keys. With UnLocked false, the locked flag starts
        /// true and the unlocked flag starts false.
        /// </summary>
        private void BuildProperties()
        {
            if (IsSubScriptionBased)
                Driver.AddStringProperty(LockedKeyPropertyString, Expired == false ? "" : "");
            else
            {
                Driver.AddStringProperty(LockedKeyPropertyString, StringDecryptor.Decrypt("k8E9wbG/AF6byyiVha4RF6PFKNCg"));
            }
            Driver.AddStringProperty(UnLockedKeyPropertyString, "");
            Driver.AddStringProperty(FeatureNamePropertyString, Name);
            Driver.AddBoolProperty(LockedKeyPropertyBool, !UnLocked);
            Driver.AddBoolProperty(UnLockedKeyPropertyBool, UnLocked);
            Driver.AddStringProperty(FeatureLicenceKeyPropertyString, FeatureLicenceKey);
            Driver.AddBoolProperty(UnlockingProperty, false);
            Driver.AddStringProperty(LicenceMessagePropertyString, string.Empty);

            Driver.AddStringProperty(FeatureSubStatusPropertyLineOneString, string.Empty);
            Driver.AddStringProperty(FeatureSubStatusPropertyLineTwoString, string.Empty);
            Driver.AddStringProperty(FeatureSubStatusPropertyLineThreeString, string.Empty);

            Driver.AddBoolProperty(ShowReLinkFeatureBool, false);
        }

        #region Events

        /// <summary>
        /// Clears the unlocking flag first, then raises FeatureUnlocked and then
        /// FeatureSaveRequired, so handlers see the new state before saving.
        /// </summary>
        protected virtual void OnFeatureUnlocked()
        {
            Driver.SetValueToProperty(UnlockingProperty, false);
            FeatureUnlocked?.Invoke(this, EventArgs.Empty);
            FeatureSaveRequired?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnFeatureLocked()
        {
            Driver.SetValueToProperty(UnlockingProperty, false);
            FeatureLocked?.Invoke(this, EventArgs.Empty);
            FeatureSaveRequired?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        
        /// <summary>
        /// Properties are set and committed before the events fire, so handlers observe committed
        /// values; each call on a subscription feature then creates a new check-in timer.
        /// </summary>
        public void UnLock()
        {
            UnLocked = true;
            Driver.SetValueToProperty(LicenceMessagePropertyString, "Licensed".ToUpper());
            SetLockedProperty(true);
            Driver.SetValueToProperty(UnLockedKeyPropertyBool, true);
            Driver.ModuleCommit();
            OnFeatureUnlocked();

            if (IsSubScriptionBased)
                StartCheckIn();
        }

        /// <summary>
        /// Unlike UnLock, the events fire here before SetLockedProperty sets and commits the locked
        /// properties.
        /// </summary>
        public void Lock()
        {
            UnLocked = false;
            Driver.SetValueToProperty(LicenceMessagePropertyString, string.Empty);
            OnFeatureLocked();
            SetLockedProperty(false);

            if (IsSubScriptionBased)
                StopCheckIn();
        }

        /// <summary>
        /// Joins the feature SKU, the driver key and the hardware ID with a separator; for SKU "A",
        /// key "B" and hardware "H" the result is "A", sep, "B", sep, "H". TryUnlock sends this
        /// string and CheckLicence hashes it, so both depend on this order.
        /// </summary>
        private string Concatenate(string driverLicenceKey)
        {
            return $"{FeatureSKU}{StringDecryptor.Decrypt("ig==")}{driverLicenceKey}{StringDecryptor.Decrypt("ig==")}{LCHelpers.GetHardwareID()}";
        }

        /// <summary>
        /// Marks the feature as unlocking, settles which driver key to keep, asks the licence
        /// service synchronously and unlocks or locks from the reply. The returned response keeps
        /// its default values if the call throws.
        /// </summary>
        public FeatureLicenceResponse TryUnlock(string featureLicenceKey, string driverLicenceKey)
        {
            Driver.SetValueToProperty(UnlockingProperty, true);

            // A null or blank key falls back to the driver's own licence key; a new non-blank key
            // replaces the stored one.
            if (driverLicenceKey.IsNullOrWhiteSpace())
            {
                DriverLicenceKey = Driver.Licence.LicenceKey;
            }
            else if (driverLicenceKey != DriverLicenceKey)
            {
                DriverLicenceKey = driverLicenceKey;
            }

            FeatureLicenceKey = featureLicenceKey;

            FeatureLicenceResponse response = new FeatureLicenceResponse();

            try
            {
                // Reading Result blocks until the request completes; network or service errors
                // surface as an exception caught below.
                var t = LicenceTools.licencereq("license", featureLicenceKey, FeatureSKU, Concatenate(driverLicenceKey));
                var r = t.Result;
                
                // Status "ok" means the service accepted the request. For subscription features,
                // licence_status then selects one of two branches; any other value leaves the
                // feature and the response as they were.
                if (r.status == "ok")
                {
                    if (IsSubScriptionBased)
                    {
                        //if licence is still valid set the hash value and unLock the feature
                        if (r.licence_status == StringDecryptor.Decrypt("tMco3LKo"))
                        {
                            Activated = r.licence_start;
                            Expires = r.licence_expire;
                            Hash = r.hash;
                            response.Success = true;
                            response.message = r.message;
                            UnLock();
                        } else if (r.licence_status == StringDecryptor.Decrypt("sNws3LaoAQ=="))
                        {
                            Activated = r.licence_start;
                            Hash = r.hash;
                            response.Success = false;
                            response.message = "The licence key for this feature has expired. Please contact your channel partner or manufacturer to purchase a new licence key.";
                            Lock();
                        }
                    }
                    else
                    {
                        // Non-subscription features unlock on any "ok" reply, with no
                        // licence_status check.
                        Hash = r.hash;
                        response.Success = true;
                        response.message = r.message;
                        UnLock();
                    }
                }
                else
                {
                    response.Success = false;
                    response.message = r.message;
                    Lock();
                }

                // The subscription status lines are refreshed for both accepted and rejected
                // replies.
                if (IsSubScriptionBased)
                {
                    SetSubStatusStrings(r);
                }
            }
            catch (Exception e)
            {
                // The unlocking flag is cleared only by OnFeatureUnlocked and OnFeatureLocked, so
                // it stays set on this path.
                ErrorLog.Error(string.Format(StringDecryptor.Decrypt("jugf8ZntIAynyy6Vhb0VEqzNMtLkiwAfodEu0OSGAAf1nnzO9LA="), e));
            }

            return response;
        }

        /// <summary>
        /// Fills the three status lines from a TryUnlock reply: status, start and expiry when
        /// accepted, otherwise the status and message with line three cleared. It commits once at
        /// the end.
        /// </summary>
        private void SetSubStatusStrings(LicenceTools.Response licenceResponse)
        {
            if (licenceResponse.status == "ok")
            {
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineOneString, $"{licenceResponse.licence_status ?? ""}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineTwoString, $"Licence start = {licenceResponse.licence_start}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineThreeString, $"Licence expires = {licenceResponse.licence_expire}");
            }
            else
            {

                Driver.SetValueToProperty(FeatureSubStatusPropertyLineOneString, $"{licenceResponse.status ?? ""}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineTwoString, $"{licenceResponse.message ?? ""}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineThreeString, string.Empty);
            }
            Driver.ModuleCommit();
        }
        
        /// <summary>
        /// A state of true means unlocked. The two flags are always set to opposite values and the
        /// relink control is hidden. Locked text is shown only when locking; for subscription
        /// features it is shown only when Expired is false.
        /// </summary>
        private void SetLockedProperty(bool state)
        {
            Driver.SetValueToProperty(LockedKeyPropertyBool, !state);
            Driver.SetValueToProperty(UnLockedKeyPropertyBool, state);
            Driver.SetValueToProperty(ShowReLinkFeatureBool, false);

            if (IsSubScriptionBased)
            {
                if (!state)
                    Driver.SetValueToProperty(LockedKeyPropertyString, Expired ? "" : StringDecryptor.Decrypt("k8E9wbG/AF6byyiVha4RF6PFKNCg"));
                else
                {
                    Driver.SetValueToProperty(LockedKeyPropertyString, "");
                }
            }
            else
            {
                Driver.SetValueToProperty(LockedKeyPropertyString, state == false ? StringDecryptor.Decrypt("k8E9wbG/AF6byyiVha4RF6PFKNCg") : "");
            }

            Driver.ModuleCommit();
        }

        /// <summary>
        /// Offline check with no network call: it stores the given hash even when the check fails,
        /// hashes Concatenate(licenceKey) and unlocks only on an exact string match.
        /// </summary>
        public bool CheckLicence(string hash, string licenceKey)
        {
            Hash = hash;
            var gen = LicenceTools.Hash(Concatenate(licenceKey), 1);
            var valid = Hash == gen;
            if(valid)
                UnLock();
            return valid;
        }

        /// <summary>
        /// The timer is created without a schedule, and Change sets the first callback for 22 hours
        /// from now and then one every 24 hours; callbacks run on a thread-pool thread.
        /// </summary>
        public void StartCheckIn()
        {
            try
            {
                _checkInTimer = new Timer(CheckIn);
                _checkInTimer.Change(new TimeSpan(22, 0, 0), new TimeSpan(24, 0, 0));
            }
            catch (Exception e)
            {
                Driver.DPrint($"StartCheckIn : {e}", "CheckIn");
            }
        }

        /// <summary>
        /// Runs on the timer thread and blocks on the request. An exception is only logged and does
        /// not count as a failed check-in.
        /// </summary>
        private void CheckIn(object o)
        {
            try
            {
                var r = licencereq().Result;

                // Computed before SetStatusStrings, which reads DaysToExpire to choose the text
                // for line three.
                DaysToExpire = WelvoLioHelpers.DaysToExpire(r.licence_expire, DateTime.Now);
                SetStatusStrings(r);

                //is it expiring?
                if (WelvoLioHelpers.CheckExpireLessThan(r.licence_expire, DateTime.Now, 5))
                {
                    // Raised on every check-in for which the helper reports fewer than five days
                    // left, not just the first one.
                    OnFeatureSubscriptionWarning();
                }

                //check if failed
                if (r.status != "ok")
                {
                    // A failed HTTP call gives the empty fallback response, whose null status
                    // lands here.
                    FailedCheckInCounter++;
                    OnFeatureSubscriptionFailedCheckinWarning();
                }
                else
                {
                    FailedCheckInCounter = 0;
                }

                //if licence is expired
                if (r.licence_status == StringDecryptor.Decrypt("sNws3LaoAQ=="))
                {
                    Lock();
                }

                // Failures are tolerated only while the count stays within the days left: with 3
                // days left, the fourth failure in a row locks the feature.
                if (FailedCheckInCounter > DaysToExpire)
                {
                    Lock();
                }

                // Upper bound on failures whatever DaysToExpire holds.
                if (FailedCheckInCounter > 365)
                {
                    Lock();
                }
            }
            catch (Exception e)
            {
                Driver.DPrint($"CheckIn : {e}", "CheckIn");
            }
        }

        /// <summary>
        /// Fills the three status lines from a check-in reply; when more than 10 days remain, line
        /// three is replaced by the second format.
        /// </summary>
        private void SetStatusStrings(CheckinResponse r)
        {
            if (r.status == "ok")
            {
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineOneString, $"Licence status = {r.licence_status}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineTwoString, $"Licence start = {r.licence_start}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineThreeString, $"Licence expires = {r.licence_expire}");

                if (DaysToExpire > 10)
                    Driver.SetValueToProperty(FeatureSubStatusPropertyLineThreeString, $"LicenceExpires = {r.licence_expire} DaysToExpire = ");
            }
            else
            {
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineOneString, $"{r.status ?? ""}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineTwoString, $"{r.message ?? ""}");
                Driver.SetValueToProperty(FeatureSubStatusPropertyLineThreeString, string.Empty);
            }

            Driver.ModuleCommit();
        }

        /// <summary>
        /// Disposing stops further callbacks; the field still refers to the disposed timer
        /// afterwards.
        /// </summary>
        public void StopCheckIn()
        {
            try
            {
                _checkInTimer.Dispose();
            }
            catch (Exception e)
            {
                Driver.DPrint($"StopCheckIn : {e}", StringDecryptor.Decrypt("htAzxYelAB2+7TI="));
            }
        }

        /// <summary>
        /// Requests with code "202", the feature key and the hardware ID. A non-success HTTP status
        /// returns the empty fallback. The body must be a JSON array, and only its first element is
        /// used.
        /// </summary>
        private async Task<CheckinResponse> licencereq()
        {

            //its not unlocking from a code entered
            //must be an already unlocked feature
            var cr = new CheckinResponse();
            using (var request = new LicenceRequestMessage(checkinUrl, "202", FeatureSKU, LCHelpers.GetHardwareID(), FeatureLicenceKey))
            {
                request.Method = HttpMethod.Get;
                // Exceptions from sending are outside the try below, so they propagate to CheckIn
                // through Result.
                var response = await client.SendAsync(request).ConfigureAwait(false);
                if (false == response.IsSuccessStatusCode)
                    return cr;
                try
                {
                    var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    var crs = JsonConvert.DeserializeObject<List<CheckinResponse>>(responseString);
                    // An empty array makes crs[0] throw ArgumentOutOfRangeException; the general
                    // catch below logs it and the fallback is returned.
                    if (crs != null && crs[0] != null)
                        cr = crs[0];
                }
                catch (TargetException)
                {
                    CrestronConsole.PrintLine(@"Cannot invoke licence response call");
                }
                catch (Exception e1)
                {
                    CrestronConsole.PrintLine(@"Other Exception: {0}", e1);
                }
            }

            return cr;
        }

        #region Actions

        /// <summary>
        /// Property setter for the key field. Anything other than a string returns Error. The value
        /// is stored and committed before the length check so it appears as typed, and every string
        /// returns Success whatever TryUnlock finds.
        /// </summary>
        public IOperationResult SetLicenceKey(object value, string propertyKey)
        {
            string keyValue = value as string;

            if (keyValue == null)
            {
                return new OperationResult(OperationResultCode.Error, "Licence is invalid");
            }

            Driver.SetValueToProperty(propertyKey, keyValue);

            Driver.ModuleCommit();

            if (keyValue.Length == LicenceKeyLength)
            {
                Driver.SetValueToProperty(LicenceMessagePropertyString, "");
                // The TryUnlock result is discarded; its outcome reaches the UI only through the
                // properties and events it sets.
                TryUnlock(keyValue, DriverLicenceKey);
                
            }
            else if (keyValue.Length > LicenceKeyLength)
            {
                Driver.SetValueToProperty(LicenceMessagePropertyString, "");
            }
            else if (keyValue.Length < LicenceKeyLength)
            {
                Driver.SetValueToProperty(LicenceMessagePropertyString, "");
            }

            return new OperationResult(OperationResultCode.Success);
        }

        /// <summary>
        /// Repeats TryUnlock with the stored feature and driver keys; arg is ignored and Success is
        /// returned every time.
        /// </summary>
        public IOperationResult Relink(string[] arg)
        {
            TryUnlock(FeatureLicenceKey, DriverLicenceKey);
            return new OperationResult(OperationResultCode.Success);

        }

        /// <summary>
        /// Locks locally before contacting the service, so the feature stays locked even when the
        /// call fails. The service receives the bare hardware ID rather than the Concatenate
        /// string, and the relink control is shown only after the call returns.
        /// </summary>
        public IOperationResult Unlink(string[] arg = null)
        {
            Lock();
            try
            {
                var t = LicenceTools.licencereq("license", FeatureLicenceKey, FeatureSKU, LCHelpers.GetHardwareID());
                // Blocks until the service answers; any exception goes to the catch, which returns
                // Error.
                t.GetAwaiter().GetResult();
                Driver.SetValueToProperty(ShowReLinkFeatureBool, true);
                Driver.ModuleCommit();
            }
            catch
            {
                return new OperationResult(OperationResultCode.Error);
            }

            return new OperationResult(OperationResultCode.Success);
        }

        protected virtual void OnFeatureSubscriptionFailedCheckinWarning()
        {
            FeatureSubscriptionFailedCheckinWarning?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnFeatureSubscriptionWarning()
        {
            FeatureSubscriptionWarning?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises FeatureSubscriptionExpired for any subscribers.
        /// </summary>
        protected virtual void OnFeatureSubscriptionExpired()
        {
            FeatureSubscriptionExpired?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    #endregion

    #region JsonIsgnored properties

        private int _daysToExpire;
        private string _expires;
        private string _activated;

        /// <summary>
        /// Written by CheckIn from the service's expiry date and used as the limit on failed
        /// check-ins.
        /// </summary>
        public int DaysToExpire
        {
            get => _daysToExpire;
            set => _daysToExpire = value;
        }
        
        /// <summary>
        /// Set from the service's expiry date when a subscription unlock succeeds.
        /// </summary>
        public string Expires
        {
            get => _expires;
            set => _expires = value;
        }

        /// <summary>
        /// Set from the service's start date on both subscription branches of TryUnlock.
        /// </summary>
        public string Activated
        {
            get => _activated;
            set => _activated = value;
        }

        /// <summary>
        /// Driver property keys are built from the collection SKU, a separator and the feature SKU.
        /// BuildProperties and every setter call build them the same way, so changing either SKU
        /// after construction points later updates at keys that were never registered.
        /// </summary>
        [JsonIgnore]
        public string LockedKeyPropertyString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string UnLockedKeyPropertyString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string FeatureNamePropertyString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string LockedKeyPropertyBool => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string UnLockedKeyPropertyBool => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string FeatureLicenceKeyPropertyString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string UnlockingProperty => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string LicenceMessagePropertyString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";

        //for subscription
        [JsonIgnore]
        public string FeatureSubStatusPropertyLineOneString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        /// <summary>
        /// Read only for subscription features, by SetSubStatusStrings and SetStatusStrings.
        /// </summary>
        [JsonIgnore]
        public string FeatureSubStatusPropertyLineTwoString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string FeatureSubStatusPropertyLineThreeString => $"{FeatureCollectionSKU}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";

        //un linking
        [JsonIgnore]
        public string UnLinkFeatureCmd => $"{Driver.ProductId}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        /// <summary>
        /// The relinking keys use the driver's ProductId instead of the collection SKU, so reading
        /// them needs Driver set.
        /// </summary>
        [JsonIgnore]
        public string ShowReLinkFeatureBool => $"{Driver.ProductId}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";
        [JsonIgnore]
        public string LinkFeatureCmd => $"{Driver.ProductId}{StringDecryptor.Decrypt("jQ==")}{FeatureSKU}";

        #endregion
    }
}
