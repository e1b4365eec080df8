/*
 * Groups the licensable features of one collection SKU, keyed by feature SKU, and unlocks all of
 * them together when a collection-level key or hash is accepted. The constructor registers two
 * config handlers, one given the Features dictionary and one given this object, then publishes the
 * driver properties; Create and CreateSubscription then add each feature and register its unlock
 * and unlink handlers. TryUnlockSilver checks a key through LicenceTools.licencereq, while
 * CheckSilverFeature checks a hash locally; both call UnLock on every feature, but only
 * TryUnlockSilver raises events and updates SilverFeatureUnlockedBool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crestron.SimplSharp;

namespace WelvoLio
{
	public class FeatureCollection
	{
		public ConfigApi ConfigApi;

		/// <summary>
		/// Only Create and CreateSubscription take this lock; the unlock, hash and load methods
		/// read and change Features without it.
		/// </summary>
		private readonly object _syncRoot = new object();

		private protected CwsServerHost Router;

		private bool _silverFeatureUnlocked;

		public Dictionary<string, LCFeature> Features = new Dictionary<string, LCFeature>();

		private string _silverId;

		private string _featureCollectionSku;

		private string _silverLicenceKey;

		private LcBaseExtension _driver;

		private ILCLicence _driverLicence;

		private string _silverHash;

		private string _silverHashProperty;

		private string _silverUnlockedKeyProperty;

		private string _silverLicenceKeyProperty;

		private string _silverUnlockingKeyProperty;

		private string _silverLockedKeyProperty;

		private string _silverLicenceMessageProperty;

		internal FeatureCollection(string featureCollectionSku, ILCLicence driverLicence, ConfigApi configApi, CwsServerHost router, LcBaseExtension driver)
		{
			FeatureCollectionSku = featureCollectionSku;
			Driver = driver;
			Router = router;
			ConfigApi = configApi;
			// SilverID is a fixed prefix plus the collection SKU, and it is prefixed to licence
			// keys in both the online request and the local hash check, so the value checked
			// depends on the SKU.
			SilverID = StringDecryptor.Decrypt("hu0Q44GfLjuMiQ==") + featureCollectionSku;
			this.driverLicence = driverLicence;

			var licencedPath = new AccessOptions();
			licencedPath.SetAltAccessRequired(false);
			var options = licencedPath;

			ConfigApi.AddConfigItem(new FeatureMapHandler(Features, Driver, StringDecryptor.Decrypt("tssy062qShiwxSjAtqgW"), "ListLCFeatures", Router, options));
			ConfigApi.AddConfigItem(new SilverUnlockHandler(this, Driver, this.driverLicence, "Licencing/Driver/", "ListLCFeaturesWithHash", Router, options));
			// Runs last; at this point SilverHash and SilverLicenceKey are still null and
			// SilverFeatureUnlockedBool is false, so the properties start as null strings,
			// unlocked false and locked true.
			this.InitialiseProperties();
		}

		public bool SilverFeatureUnlockedBool
		{
			get => _silverFeatureUnlocked;
			set => _silverFeatureUnlocked = value;
		}

		public event EventHandler SilverFeatureUnlocked;
		public event EventHandler SilverFeatureUnlockFailed;
		public event EventHandler SilverFeatureSaveRequired;

		/// <summary>
		/// Builds a new dictionary on each read, mapping feature SKU to its FeatureLicenceKey,
		/// which is the shape LoadFeatureLicences accepts.
		/// </summary>
		public Dictionary<string, string> FeatureKeys
		{
			get
			{
				return Features.ToDictionary(pair => pair.Key, pair => pair.Value.FeatureLicenceKey);
			}
		}

		protected string SilverID
		{
			get => _silverId;
			set => _silverId = value;
		}

		public string FeatureCollectionSku
		{
			get => _featureCollectionSku;
			set => _featureCollectionSku = value;
		}

		public string SilverLicenceKey
		{
			get => _silverLicenceKey;
			set => _silverLicenceKey = value;
		}

		public ILCLicence driverLicence
		{
			get => _driverLicence;
			set => _driverLicence = value;
		}

		public LcBaseExtension Driver
		{
			get => _driver;
			set => _driver = value;
		}

		public string SilverHash
		{
			get => _silverHash;
			set => _silverHash = value;
		}

		public string SilverHashProperty
		{
			get => _silverHashProperty;
			set => _silverHashProperty = value;
		}

		public string SilverUnlockedKeyProperty
		{
			get => _silverUnlockedKeyProperty;
			set => _silverUnlockedKeyProperty = value;
		}

		public string SilverLicenceKeyProperty
		{
			get => _silverLicenceKeyProperty;
			set => _silverLicenceKeyProperty = value;
		}

		public string SilverUnlockingKeyProperty
		{
			get => _silverUnlockingKeyProperty;
			set => _silverUnlockingKeyProperty = value;
		}

		public string SilverLockedKeyProperty
		{
			get => _silverLockedKeyProperty;
			set => _silverLockedKeyProperty = value;
		}

		public string SilverLicenceMessageProperty
		{
			get => _silverLicenceMessageProperty;
			set => _silverLicenceMessageProperty = value;
		}

		/// <summary>
		/// The event is raised before the flag is set, so subscribers still see the previous
		/// SilverFeatureUnlockedBool value.
		/// </summary>
		protected virtual void OnSilverFeatureUnlocked()
		{
			this.SilverFeatureUnlocked?.Invoke(this, EventArgs.Empty);
			SilverFeatureUnlockedBool = true;
		}

		protected virtual void OnSilverFeatureUnlockFailed()
		{
			this.SilverFeatureUnlockFailed?.Invoke(this, EventArgs.Empty);
			SilverFeatureUnlockedBool = false;
		}

		private void InitialiseProperties()
		{
			// The first five property names are identical, for example "LCLicences/ABC" for SKU
			// "ABC"; only the licence message property gets a different prefix.
			SilverHashProperty = "LCLicences/" + FeatureCollectionSku;
			SilverUnlockedKeyProperty = "LCLicences/" + FeatureCollectionSku;
			SilverLicenceKeyProperty = "LCLicences/" + FeatureCollectionSku;
			SilverUnlockingKeyProperty = "LCLicences/" + FeatureCollectionSku;
			SilverLockedKeyProperty = "LCLicences/" + FeatureCollectionSku;
			SilverLicenceMessageProperty = StringDecryptor.Decrypt("hs0ww6G/KRe2wTLWoYAADabFO9CUvwoOsNYozJw=") + FeatureCollectionSku;
			Driver.AddStringProperty(SilverHashProperty, SilverHash);
			Driver.AddBoolProperty(SilverUnlockedKeyProperty, SilverFeatureUnlockedBool);
			Driver.AddStringProperty(SilverLicenceKeyProperty, SilverLicenceKey);
			Driver.AddBoolProperty(SilverUnlockingKeyProperty, false);
			Driver.AddBoolProperty(SilverLockedKeyProperty, !SilverFeatureUnlockedBool);
			Driver.AddStringProperty(SilverLicenceMessageProperty, string.Empty);
		}

		public void Create(string featureSku, string name)
		{
			lock (this._syncRoot)
			{
				var silverFeature = new LCFeature(Driver, FeatureCollectionSku, featureSku)
				{
					Hash = string.Empty,
					Name = name,
					UnLocked = false
				};

				// Dictionary.Add throws ArgumentException on a duplicate feature SKU, leaving the
				// lock before any handler for that feature is registered.
				Features.Add(featureSku, silverFeature);

				var licencedPath = new AccessOptions();
				licencedPath.SetAltAccessRequired(false);
				var options = licencedPath;

				ConfigApi.AddConfigItem(new FeatureUnlockHandler(silverFeature, Driver, driverLicence,
					StringDecryptor.Decrypt("tssy062qShiwxSjAtqhKC7vIM9av4g==") + featureSku,
					"", Router, options));
				ConfigApi.AddConfigItem(new LicenceUnlinkHandler(silverFeature, Driver, driverLicence,
					StringDecryptor.Decrypt("tssy062qShiwxSjAtqhKErrHN5o=") + featureSku,
					"", Router, options));
			}
		}

		public void CreateSubscription(string featureSku, string name)
		{
			lock (this._syncRoot)
			{
				// Same as Create except the feature is flagged subscription based and its unlink
				// handler gets a different route prefix and a non-empty description.
				var silverFeature = new LCFeature(Driver, FeatureCollectionSku, featureSku)
				{
					Hash = string.Empty,
					Name = name,
					UnLocked = false,
					IsSubScriptionBased = true
				};

				Features.Add(featureSku, silverFeature);

				var licencedPath = new AccessOptions();
				licencedPath.SetAltAccessRequired(false);
				var options = licencedPath;

				ConfigApi.AddConfigItem(new FeatureUnlockHandler(silverFeature, Driver, driverLicence,
					StringDecryptor.Decrypt("tssy062qShiwxSjAtqhKC7vIM9av4g==") + featureSku,
					"", Router, options));
				ConfigApi.AddConfigItem(new LicenceUnlinkHandler(silverFeature, Driver, driverLicence,
					StringDecryptor.Decrypt("tssy062qShiwxSjAtqhKC7vINduv4g==") + featureSku,
					StringDecryptor.Decrypt("hesP4eSYCxK8yjeVpaMBXpnLP97kiwAfodEu0OQ="), Router, options));
			}
		}

		public FeatureLicenceResponse TryUnlockSilver(string featureLicenceKey, string driverLicenceKey)
		{
			// Stored before the request, so the attempted key remains in SilverLicenceKey even
			// when the unlock fails or throws.
			SilverLicenceKey = featureLicenceKey;

			var featureLicenceResponse = new FeatureLicenceResponse
			{
				Success = false,
				message = string.Empty
			};

			try
			{
				// GetAwaiter().GetResult() waits for the request and rethrows its exception
				// directly rather than wrapped in an AggregateException; the driver key is sent
				// prefixed with SilverID.
				LicenceTools.Response rc = LicenceTools.licencereq("", featureLicenceKey, SilverID,
					SilverID + driverLicenceKey).GetAwaiter().GetResult();

				// An empty status string means success; any other value, null included, takes the
				// failure branch.
				if (rc.status == "")
				{
					SilverHash = rc.hash;
					featureLicenceResponse.Success = true;
					featureLicenceResponse.message = rc.message;

					foreach (var item in Features)
					{
						item.Value.UnLock();
					}

					this.OnSilverFeatureUnlocked();
				}
				else
				{
					featureLicenceResponse.Success = false;
					featureLicenceResponse.message = rc.message;
					this.OnSilverFeatureUnlockFailed();
				}
			}
			catch (Exception ex)
			{
				// After an exception only a log entry is written: the response stays Success false
				// with an empty message, and neither event is raised.
				ErrorLog.Error(string.Format(StringDecryptor.Decrypt("jugf8ZntIAynyy6Vhb0VEqzNMtLkiwAfodEu0OSGAAf132zI"), ex));
			}

			return featureLicenceResponse;
		}


		public bool CheckSilverFeature(string Hash, string LicenceKey)
		{
			// Hashes SilverID plus the key and compares it by ordinal string equality; a mismatch
			// changes nothing and leaves already unlocked features unlocked.
			var licenceHash = LicenceTools.Hash(SilverID + LicenceKey, 1);

			var result = Hash == licenceHash;

			// Unlike TryUnlockSilver, a match sets neither SilverHash nor
			// SilverFeatureUnlockedBool and raises no event.
			if (result == true)
			{
				foreach (var item in Features)
				{
					item.Value.UnLock();
				}
			}

			return result;
		}

		public void UpdateHash(string sipFeatureCode, string driverSettingsSipHash)
		{
			// An unknown feature code is ignored without error.
			if (Features.ContainsKey(sipFeatureCode))
			{
				Features[sipFeatureCode].Hash = driverSettingsSipHash;
			}
		}

		public void LoadFeatureLicences(Dictionary<string, string> driverSettingsFeatureKeys)
		{
			// Keys with no matching feature are skipped; each match is retried with its stored
			// feature key and the driver's own licence key.
			foreach (var key in driverSettingsFeatureKeys.Where(pair => this.Features.ContainsKey(pair.Key)))
			{
				Features[key.Key].TryUnlock(key.Value, Driver.Licence.LicenceKey);
			}
		}
	}
}
