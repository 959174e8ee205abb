/*
 * Serializes game data objects into a versioned save string and restores it, storing either
 * through PlayerPrefs or through JSON files under persistentDataPath/SaveData. ObjectToString
 * wraps the JsonUtility output of an object in an envelope carrying an id and a version number,
 * then AES-encrypts and Base64-encodes it when both an IV and a key are given. Loading reverses
 * this in GetHeaderAndBody, which rejects data whose id differs. OverrideObject then overwrites
 * the object registered for the saved version and runs ConvertVersion through each higher
 * registered version up to the requested one. The field attributes declared here steer each
 * conversion step through renamed fields, converter methods and enum type changes.
 */
using UnityEngine;
using GameUtilities;
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameUtilities
{
	/// <summary>
	/// Base for the per-field migration attributes; Version is the target version of one conversion
	/// step, and ConvertVersion applies an attribute only when it equals that step's new version,
	/// so a field can carry one attribute per step.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SaveDataFieldBaseAttribute : Attribute
	{

		private int version;

		public SaveDataFieldBaseAttribute(int version)
		{
			this.version = version;
		}

		public int Version { get { return version; } }

	}

	/// <summary>
	/// Names an instance method on the field's type owner that ConvertVersion calls, public or
	/// non-public, with (value, oldVersion, newVersion) when migrating to Version; its return value
	/// replaces the field's value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SaveDataFieldConvertAttribute : SaveDataFieldBaseAttribute
	{

		private string convertMethodName;

		public SaveDataFieldConvertAttribute(int version, string convertFunctionName) : base(version)
		{
			this.convertMethodName = convertFunctionName;
		}

		public string ConvertMethodName { get { return convertMethodName; } }

	}

	/// <summary>
	/// Gives the field's name in the previous version's type, so ConvertVersion reads the old value
	/// from OldName instead of from the field's current name when migrating to Version.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SaveDataFieldNameChangedAttribute : SaveDataFieldBaseAttribute
	{

		private string oldName;

		public SaveDataFieldNameChangedAttribute(int version, string oldName) : base(version)
		{
			this.oldName = oldName;
		}

		public string OldName { get { return oldName; } }

	}

	/// <summary>
	/// Marks an enum field or enum array whose values are converted when migrating to Version by
	/// parsing each value's member name in NewEnumType, so every old name must also exist in the
	/// new enum.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SaveDataEnumChangedAttribute : SaveDataFieldBaseAttribute
	{

		private Type newEnumType;

		public SaveDataEnumChangedAttribute(int version, Type newEnumType) : base(version)
		{
			this.newEnumType = newEnumType;
		}

		public Type NewEnumType { get { return newEnumType; } }
	}

	/// <summary>
	/// コンソールセーブデータを取り扱うクラス.
	/// </summary>
	public static class SaveDataUtility
	{

		#region Save-Methods

		/// <summary>
		/// ローカルセーブデータを保存.
		/// </summary>
		public static void SaveToPlayerPrefs(object data, string key, int version, string id, string aesIV, string aesKey)
		{
			// The stored string is the envelope from ObjectToString, encrypted when both aesIV and
			// aesKey are non-null; LoadFromPlayerPrefs reads it back with the same key.
			PlayerPrefs.SetString(key, ObjectToString(data, version, id, aesIV, aesKey));
		}

        /// <summary>
        /// Steamセーブデータの保存
        /// </summary>
        /// <param name="data"></param>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="aesIV"></param>
        /// <param name="aesKey"></param>
        public static void SteamSave(object data, int version, string id, string aesIV, string aesKey)
        {
            // Which file receives the data depends on id; see SaveJson.
            SaveJson(data, version, id, aesIV, aesKey);
        }

        /// <summary>
        /// ローカルから読み込む.
        /// </summary>
        public static bool LoadFromPlayerPrefs(object data, string key, int version, string id, string aesIV, string aesKey)
		{
			// A missing key returns false before anything is parsed, leaving data unchanged.
			if (!PlayerPrefs.HasKey(key))
			{
				return false;
			}
			var json = PlayerPrefs.GetString(key);
			return OverrideObject(json, data, version, id, aesIV, aesKey);
		}

        /// <summary>
        /// Steamセーブデータから読み込みする
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="aesIV"></param>
        /// <param name="aesKey"></param>
        /// <returns></returns>
        public static bool SteamCommonLoad(object data, string key, int version, string id, string aesIV, string aesKey)
		{
			string json = "";

			// CommonLoadJson first writes data to CommonData.json if the file is missing, so a
			// first load reads back the current in-memory values.
			CommonLoadJson(out json, data, version, id, aesIV, aesKey);
			return OverrideObject(json, data, version, id, aesIV, aesKey);
		}

        /// <summary>
        /// Steamセーブデータから読み込みする
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="aesIV"></param>
        /// <param name="aesKey"></param>
        /// <returns></returns>
        public static bool SteamUserLoad(object data, string key, int version, string id, string aesIV, string aesKey)
        {
            string json = "";

            // UserLoadJson seeds UserData.json from data in the same way when it is missing.
            UserLoadJson(out json, data, version, id, aesIV, aesKey);
            return OverrideObject(json, data, version, id, aesIV, aesKey);
        }

        /// <summary>
        /// ローカル用
        /// </summary>
        /// <param name="versionData"></param>
        /// <param name="key"></param>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="aesIV"></param>
        /// <param name="aesKey"></param>
        /// <returns></returns>
        public static bool LoadFromPlayerPrefs(Dictionary<int, object> versionData, string key, int version, string id, string aesIV, string aesKey)
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return false;
			}
			var json = PlayerPrefs.GetString(key);
			// With several versions registered, an older save is converted step by step up to
			// version.
			return OverrideObject(json, versionData, version, id, aesIV, aesKey);
		}

        /// <summary>
        /// Steam用
        /// </summary>
        /// <param name="versionData"></param>
        /// <param name="key"></param>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="aesIV"></param>
        /// <param name="aesKey"></param>
        /// <returns></returns>
        public static bool SteamCommonLoad(Dictionary<int, object> versionData, string key, int version, string id, string aesIV, string aesKey)
		{
			// Passing null as data means a missing CommonData.json is written from null rather
			// than from any entry of versionData.
			CommonLoadJson(out var json, null, version, id, aesIV, aesKey);
			return OverrideObject(json, versionData, version, id, aesIV, aesKey);
		}

        /// <summary>
        /// Steam用
        /// </summary>
        /// <param name="versionData"></param>
        /// <param name="key"></param>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="aesIV"></param>
        /// <param name="aesKey"></param>
        /// <returns></returns>
        public static bool SteamUserLoad(Dictionary<int, object> versionData, string key, int version, string id, string aesIV, string aesKey)
        {
            UserLoadJson(out var json, null, version, id, aesIV, aesKey);
            return OverrideObject(json, versionData, version, id, aesIV, aesKey);
        }

        #endregion

        #region Backup-Methods

        public static void BackupSaveData()
        {
            // Runs only when no backup folder exists, so the first call keeps a single snapshot
            // and later calls return without copying.
            if (Directory.Exists(backupPath))
            {
                return;
            }

            Directory.CreateDirectory(backupPath);

            var d = new DirectoryInfo(saveDataPath);
            // GetFiles searches only the top level of the save folder, so files inside the Backup
            // subfolder are not picked up.
            var files = d.GetFiles("*.json");

            foreach(var f in files)
            {
                // The false flag makes Copy throw rather than overwrite an existing file of the
                // same name.
                System.IO.File.Copy(f.FullName, backupPath + "/" + f.Name, false);
            }
        }

        /// <summary>
        /// UserDataとSaveDataからデータを取得する.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T[] GetSaveData<T>(object data, int version, string id, string aesIV, string aesKey)
        {
            var versionData = new Dictionary<int, object>();
            versionData[version] = data;

            object resData1, resData2 = null;

            var saveData = GetSaveDataJson();

            // Without SaveData.json there is nothing to pair, so null is returned before
            // UserData.json is read.
            if (saveData == null)
            {
                return null;
            }

            // Element 0 of the result comes from UserData.json and element 1 from SaveData.json.
            return GetSaveData<T>(GetUserDataJson(), saveData, out resData1, out resData2, versionData, version, id, aesIV, aesKey);
        }

        private static string GetUserDataJson()
        {
            var fi = new FileInfo(saveDataPath + "/UserData.json");

            var sr = new StreamReader(fi.OpenRead());

            var json = sr.ReadToEnd();

            sr.Close();

            return json;
        }

        private static string GetSaveDataJson()
        {
            if (!File.Exists(saveDataPath + "/SaveData.json"))
            {
                return null;
            }

            var fi = new FileInfo(saveDataPath + "/SaveData.json");

            var sr = new StreamReader(fi.OpenRead());

            var json = sr.ReadToEnd();

            sr.Close();

            return json;
        }

        private static string GetBackupJson()
        {
            var fi = new FileInfo(backupPath + "/SaveData.json");

            var sr = new StreamReader(fi.OpenRead());

            var json = sr.ReadToEnd();

            sr.Close();

            return json;
        }

        /// <summary>
        /// SaveData1とSaveData2からデータを取得する.
        /// </summary>
        public static T[] GetSaveData<T>(string saveData1, string saveData2, out object data1, out object data2, Dictionary<int, object> versionData, int version, string id, string aesIV, string aesKey)
        {
            // The out objects stay null; only the returned array carries data.
            data1 = data2 = null;

            Header header1, header2;
            string body1, body2;

            // Both strings go through the same decryption and id check; neither header's version
            // is compared with version.
            GetHeaderAndBody(saveData1, out header1, out body1, id, aesIV, aesKey);
            GetHeaderAndBody(saveData2, out header2, out body2, id, aesIV, aesKey);

            var datas = new T[2];
            // FromJson builds new T instances from the bodies instead of overwriting existing
            // objects, and no version conversion is applied.
            datas[0] = JsonUtility.FromJson<T>(body1);
            datas[1] = JsonUtility.FromJson<T>(body2);

            return datas;
        }

        #endregion

        #region Save-Data-Version

        /// <summary>
        /// -1 signals a missing key; GetVersion also returns -1 for data that cannot be decrypted,
        /// is malformed or has another id, so callers cannot tell these cases apart.
        /// </summary>
        public static int GetPlayerPrefsVersion(string key, string id, string aesIV, string aesKey)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return -1;
            }

            var json = PlayerPrefs.GetString(key);
            return GetVersion(json, id, aesIV, aesKey);
        }

        public static int GetVersion(string saveData, string id, string aesIV, string aesKey)
        {
            Header header;
            string body;

            if (!GetHeaderAndBody(saveData, out header, out body, id, aesIV, aesKey))
            {
                return -1;
            }

            return header.version;
        }

        #endregion

        #region FromJson-Methods

        /// <summary>
        /// セーブデータをオブジェクトに上書きする.
        /// </summary>
        /// <param name="saveData">セーブデータ.</param>
        /// <param name="data">ゲームデータオブジェクト.</param>
        /// <param name="version">ゲームデータのバージョン番号.</param>
        public static bool OverrideObject(string saveData, object data, int version, string id, string aesIV, string aesKey)
		{
			// The single object becomes the only entry, so the saved version must equal version: a
			// newer save fails the version check and an older one fails the lookup of its version.
			var versionDatas = new Dictionary<int, object>();
			versionDatas[version] = data;

			return OverrideObject(saveData, versionDatas, version, id, aesIV, aesKey);
		}

		/// <summary>
		/// セーブデータをオブジェクトに上書きする.
		/// </summary>
		/// <param name="saveData">セーブデータ.</param>
		/// <param name="versionData">ゲームデータオブジェクトとバージョンのPair.</param>
		/// <param name="version">どのバージョンに変換するか.</param>
		public static bool OverrideObject(string saveData, Dictionary<int, object> versionData, int version, string id, string aesIV, string aesKey)
		{

			Header header;
			string body;

			if (!GetHeaderAndBody(saveData, out header, out body, id, aesIV, aesKey))
			{
				return false;
			}

			// Data saved under a newer version than the one requested is rejected, since
			// conversion only runs upward.
			if (version < header.version)
			{
				Debug.LogWarningFormat("Lower save data version {0}.", version);
				return false;
			}

			// Both the target version and the saved version need an object in versionData: the
			// saved one receives the JSON and the target one receives the final converted values.
			if (!versionData.ContainsKey(version))
			{
				Debug.LogWarningFormat("Invalid argument.");
				return false;
			}

			if (!versionData.ContainsKey(header.version))
			{
				Debug.LogWarningFormat("Invalid save data version {0}.", header.version);
				return false;
			}

			try
			{
				// FromJsonOverwrite writes only the fields present in the body, so fields missing
				// from the save keep their current values.
				JsonUtility.FromJsonOverwrite(body, versionData[header.version]);
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				return false;
			}

			// Sorting puts the versions in ascending order, so conversion steps chain through
			// every registered version between the saved one and the target.
			var keys = versionData.Select(d => d.Key).OrderBy(d => d).ToArray();

			// 指定の要素数を上回っている場合、要素数の削減処理も行う.
			// そのため、コンバート先のオブジェクトにもコンバート元のオブジェクトにも、
			// オブジェクトの上書きを行う.
			var oldKeyIndex = 0;
			var newKeyIndex = 0;
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] == header.version)
				{
					oldKeyIndex = i;
				}
				if (keys[i] == version)
				{
					newKeyIndex = i;
				}
			}

			// Example: keys 1, 2, 3 with saved version 1 and target 3 give oldKeyIndex 0 and
			// newKeyIndex 2, so objects convert 1 to 2, then 2 to 3; equal versions skip the loop.
			for (int i = oldKeyIndex + 1; i <= newKeyIndex; i++)
			{
				ConvertVersion(versionData[keys[i - 1]], versionData[keys[i]], keys[i - 1], keys[i]);
			}

			return true;
		}

		private static bool GetHeaderAndBody(string saveData, out Header header, out string body, string id, string aesIV, string aesKey)
		{
			header = null;
			body = null;
			try
			{
                string jsonString = null;
                // Decryption is used only when both aesIV and aesKey are non-null, matching the
                // rule in ObjectToString.
                if (aesIV != null && aesKey != null)
                {
                    jsonString = Decrypt(saveData, aesIV, aesKey);
                }
                else
                {
                    jsonString = saveData;
                }


                // "data"の位置を取得する.
                var dataIndex = jsonString.IndexOf("\"data\"");
				if (dataIndex == -1)
				{
					Debug.LogWarningFormat("Invalid save data format.");
					return false;
				}
				// ヘッダーを"}"で閉じてからパースする.
				var headerJson = jsonString.Substring(0, dataIndex - 1) + "}";
				var parsedHeader = JsonUtility.FromJson<Header>(headerJson);
				if (parsedHeader == null)
				{
					Debug.LogWarningFormat("Failed to parse save data header.");
					return false;
				}

				// Data written with a different id is rejected even when it parses.
				if (parsedHeader.id != id)
				{
					Debug.LogWarningFormat("Invalid save data ID {0}.", parsedHeader.id);
					return false;
				}

				// The greedy group runs to the last closing brace, so it captures the whole data
				// object and drops only the envelope's final brace; for example ..."data":{"a":1}}
				// yields {"a":1}.
				var regex = new Regex("\"data\":(.*)}");
				var match = regex.Matches(jsonString);
				header = parsedHeader;
				body = match[0].Groups[1].Value;
				return true;
			}
			catch (Exception ex)
			{
				// Any exception, including bad Base64 or padding errors from Decrypt, is logged
				// and turns into a false return.
				Debug.LogWarningFormat("Failed to decryption. {0}", ex.Message);
			}

			return false;
		}

		/// <summary>
		/// Copies field values from oldInstance into newInstance for one version step, applies the
		/// attributes whose Version equals newVersion, recurses into class-typed fields and array
		/// elements, and finally calls the instance's own ISaveDataVersionConverter if it
		/// implements one.
		/// </summary>
		private static void ConvertVersion(object oldInstance, object newInstance, int oldVersion, int newVersion)
		{
			var oldType = oldInstance.GetType();
			var newType = newInstance.GetType();
			// DeclaredOnly means fields inherited from base classes are neither read nor written
			// here.
			var oldFields = oldType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// Looks up the old value by the rename's old name or else by the same name; if no such
			// field exists it returns the new instance's current value, so that field keeps its
			// value.
			Func<FieldInfo, SaveDataFieldNameChangedAttribute, object> getOldData =
				(newField, nameChangeAttr) =>
				{
					if (nameChangeAttr != null)
					{
						var oldField = oldFields.FirstOrDefault(f => f.Name == nameChangeAttr.OldName);
						if (oldField != null)
						{
							return oldField.GetValue(oldInstance);
						}
					}
					else
					{
						var oldField = oldFields.FirstOrDefault(f => f.Name == newField.Name);
						if (oldField != null)
						{
							return oldField.GetValue(oldInstance);
						}
					}
					// ターゲットのインスタンスからデータを取り出せない場合はそのままターゲットの値を返す.
					return newField.GetValue(newInstance);
				};

			var newFields = newType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			foreach (var newField in newFields)
			{
				var n = newField.GetCustomAttributes(typeof(NonSerializedAttribute), true);
				var nonSerializedAttribute = n.Length > 0;
				// Fields marked NonSerialized are skipped, as JsonUtility does not save them
				// either.
				if (nonSerializedAttribute)
				{
					continue;
				}

				var nameChangedAttrs = newField.GetCustomAttributes(typeof(SaveDataFieldNameChangedAttribute), true);
				// Only the attribute for this exact step applies; for example, a rename tagged
				// with version 3 is used when converting 2 to 3 but ignored when converting 1 to
				// 2.
				var nameChangedAttr = nameChangedAttrs.FirstOrDefault(a => ((SaveDataFieldNameChangedAttribute)a).Version == newVersion) as SaveDataFieldNameChangedAttribute;
				var convertAttrs = newField.GetCustomAttributes(typeof(SaveDataFieldConvertAttribute), true);
				var convertAttr = convertAttrs.FirstOrDefault(a => ((SaveDataFieldConvertAttribute)a).Version == newVersion) as SaveDataFieldConvertAttribute;
				var enumChangedAttrs = newField.GetCustomAttributes(typeof(SaveDataEnumChangedAttribute), true);
				var enumChangedAttr = enumChangedAttrs.FirstOrDefault(a => ((SaveDataEnumChangedAttribute)a).Version == newVersion) as SaveDataEnumChangedAttribute;

				var newValue = getOldData(newField, nameChangedAttr);

				// コンバーターが指定されたら取得したオブジェクトを置き換える.
				if (convertAttr != null)
				{
					// The converter runs on newInstance, receives the value taken from the old
					// instance plus both version numbers, and its result replaces that value.
					newValue = newType.InvokeMember(
						convertAttr.ConvertMethodName,
						BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance,
						null, newInstance, new object[] { newValue, oldVersion, newVersion });
				}
				// Enumの変換指定があったら変換する.
				if (newField.FieldType.IsEnum && enumChangedAttr != null)
				{
					// Example: an old value whose name is Red becomes the member named Red in
					// NewEnumType.
					newValue = ConvertEnumValue(newValue, enumChangedAttr.NewEnumType);
				}
				// Array and class fields now hold the value taken from the old instance, and the
				// steps below migrate their contents.
				newField.SetValue(newInstance, newValue);

				// オブジェクトの配列を更新する.
				if (newField.FieldType.IsArray)
				{
					// Old elements pair with new ones by index, with null standing in when there
					// is no old array.
					var oldArray = getOldData(newField, nameChangedAttr) as Array;
					var newArray = (Array)newField.GetValue(newInstance);
					if (newArray != null)
					{
						for (int i = 0; i < newArray.Length; i++)
						{
							var oldArrayElem = oldArray != null ? oldArray.GetValue(i) : null;
							var newArrayElem = newArray.GetValue(i);
							// Enumを変換する.
							if (newArrayElem.GetType().IsEnum && enumChangedAttr != null)
							{
								newArrayElem = ConvertEnumValue(newArrayElem, enumChangedAttr.NewEnumType);
								// 配列に変換したオブジェクトを設定する.
								newArray.SetValue(newArrayElem, i);
							}
							// トップレベルのシリアライズ可能クラスだったら再起処理する.
							if (newArrayElem.GetType().IsClass)
							{
								ConvertVersion(oldArrayElem, newArrayElem, oldVersion, newVersion);
							}
						}
					}
				}
				// トップレベルのシリアライズ可能クラスだったら再起処理する.
				else if (newField.FieldType.IsClass)
				{
					// Nested objects convert with the same version pair, so attributes on their
					// fields apply to the same step.
					ConvertVersion(getOldData(newField, nameChangedAttr), newField.GetValue(newInstance), oldVersion, newVersion);
				}
			}

			// 最後に独自のバージョンコンバータを実行.
			if (newInstance is ISaveDataVersionConverter)
			{
				((ISaveDataVersionConverter)newInstance).ConvertVersion(oldInstance, oldVersion, newVersion);
			}
		}

		private static object ConvertEnumValue(object value, Type newEnumType)
		{
			// Matching is by member name, not by numeric value; Enum.Parse throws when the name is
			// absent from newEnumType, and that exception is not caught here.
			return Enum.Parse(newEnumType, value.ToString());
		}
		#endregion

		#region Private-Methods
		/// <summary>
		/// Produces the Base64 text of AES encryption in CBC mode with PKCS7 padding; the IV string
		/// must encode to 16 UTF-8 bytes to match the 128-bit block, and the key to a valid AES key
		/// length such as 16 bytes.
		/// </summary>
		private static string Encrypt(string text, string aesIV, string aesKey)
		{
			var rijndael = new RijndaelManaged();
			rijndael.BlockSize = 128;
			rijndael.KeySize = 128;
			rijndael.Padding = PaddingMode.PKCS7;
			rijndael.Mode = CipherMode.CBC;
			rijndael.Key = Encoding.UTF8.GetBytes(aesKey);
			rijndael.IV = Encoding.UTF8.GetBytes(aesIV);

			var encryptor = rijndael.CreateEncryptor();
			var stream = new MemoryStream();
			var cs = new CryptoStream(stream, encryptor, CryptoStreamMode.Write);
			var bytes = Encoding.UTF8.GetBytes(text);
			cs.Write(bytes, 0, bytes.Length);
			// FlushFinalBlock writes the padded last block; without it the output would lack its
			// final bytes.
			cs.FlushFinalBlock();
			var encrypted = stream.ToArray();
			return Convert.ToBase64String(encrypted);
		}

		/// <summary>
		/// Reverses Encrypt and needs the same IV and key strings; a wrong key usually surfaces as
		/// a padding exception, which GetHeaderAndBody catches.
		/// </summary>
		private static string Decrypt(string cryptText, string aesIV, string aesKey)
		{
			var rijndael = new RijndaelManaged();
			rijndael.BlockSize = 128;
			rijndael.KeySize = 128;
			rijndael.Padding = PaddingMode.PKCS7;
			rijndael.Mode = CipherMode.CBC;
			rijndael.Key = Encoding.UTF8.GetBytes(aesKey);
			rijndael.IV = Encoding.UTF8.GetBytes(aesIV);

			var decryptor = rijndael.CreateDecryptor();
			var encrypted = Convert.FromBase64String(cryptText);
			// The output buffer is the ciphertext length, which is never shorter than the
			// plaintext under PKCS7. Read may return part of the data, so it is read to the end
			// and only the bytes read are decoded.
			var decrypted = new byte[encrypted.Length];
			var stream = new MemoryStream(encrypted);
			var withDecryption = new CryptoStream(stream, decryptor, CryptoStreamMode.Read);
			// ここで復号できずに 複合しきれないデータがありますってエラーが出たらpersistentDataPathの場所を気にしていく
			int read = 0, n;
			while ((n = withDecryption.Read(decrypted, read, decrypted.Length - read)) > 0) { read += n; }
			return Encoding.UTF8.GetString(decrypted, 0, read);
		}

		/// <summary>
		/// Envelope fields parsed by JsonUtility; they must stay public and keep the names id and
		/// version that ObjectToString writes.
		/// </summary>
		[Serializable]
		private class Header
		{ 
			public string id;

			public int version;
		}

		/// <summary>
		/// Both paths are computed once when the class initializes, and the backup folder sits
		/// inside the save folder.
		/// </summary>
		public static string saveDataPath = Application.persistentDataPath + "/SaveData";
		public static string backupPath = Application.persistentDataPath + "/SaveData/Backup";

		/// <summary>
		/// Jsonのセーブデータを生成.
		/// </summary>
		/// <returns>The object.</returns>
		/// <param name="data">Data.</param>
		/// <param name="version">Version.</param>
		public static string ObjectToString(object data, int version, string id, string aesIV, string aesKey)
		{
			// Doubled braces in the format are literal braces; for example, id A, version 2 and
			// data serializing to {"x":1} give {"id":"A","version":2,"data":{"x":1}}.
			var saveString = string.Format("{{\"id\":\"{0}\",\"version\":{1},\"data\":{2}}}", id, version, JsonUtility.ToJson(data));

			// Encryption needs both the IV and the key to be non-null; otherwise the envelope is
			// returned as plain JSON.
			if (aesIV != null && aesKey != null)
			{
				return Encrypt(saveString, aesIV, aesKey);
            }

			return saveString;
		}


        /// <summary>
        /// Jsonファイルを出力.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="version">Version.</param>
        private static void SaveJson(object data, int version, string id, string aesIV, string aesKey)
        {
            //フォルダーを作る
            if (!Directory.Exists(saveDataPath))
            {
                Directory.CreateDirectory(saveDataPath);

                // Only the ids WDTMCommon and WDTMUser write a file; any other id writes nothing.
                switch (id)
                {
                    case "WDTMCommon":
                        var csw = new StreamWriter(saveDataPath + "/CommonData.json");
                        WriteData(csw, data, version, id, aesIV, aesKey);
                        break;

                    case "WDTMUser":
                        var usw = new StreamWriter(saveDataPath + "/UserData.json");
                        WriteData(usw, data, version, id, aesIV, aesKey);
                        break;
                }

                return;
            }

            switch (id)
            {
                case "WDTMCommon":
                    var csw = new StreamWriter(saveDataPath + "/CommonData.json");
                    WriteData(csw, data, version, id, aesIV, aesKey);

                    break;

                case "WDTMUser":
                    var usw = new StreamWriter(saveDataPath + "/UserData.json");
                    WriteData(usw, data, version, id, aesIV, aesKey);

                    // When the folder already exists, a WDTMUser save also writes the same
                    // envelope to SaveData.json, which GetSaveData reads.
                    var sw = new StreamWriter(saveDataPath + "/SaveData.json");
                    WriteData(sw, data, version, id, aesIV, aesKey);
                    break;
            }

        }


        /// <summary>
        /// Each StreamWriter passed here is closed after one line, so callers must not reuse it;
        /// the StreamWriter(string) constructor has already truncated any existing file.
        /// </summary>
        private static void WriteData(StreamWriter sw, object data, int version, string id, string aesIV, string aesKey)
        {
            sw.WriteLine(ObjectToString(data, version, id, aesIV, aesKey));

            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Jsonを読み込む..
        /// </summary>
        /// <param name="json">Json.</param>
        private static void CommonLoadJson(out string json, object data = null,int version = -1,string id = "",string aesIV = "",string aesKey = "")
        {
            // A missing folder or file is first seeded from data, so the read below finds a file
            // to open.
            if (!Directory.Exists(saveDataPath))
            {
                Directory.CreateDirectory(saveDataPath);

                var sw = new StreamWriter(saveDataPath + "/CommonData.json");
                WriteData(sw, data, version, id, aesIV, aesKey);
            }
            else if(!File.Exists(saveDataPath +"/CommonData.json"))
            {
                var sw = new StreamWriter(saveDataPath + "/CommonData.json");
                WriteData(sw, data, version, id, aesIV, aesKey);
            }
            
            var fi = new FileInfo(saveDataPath + "/CommonData.json");

            var sr = new StreamReader(fi.OpenRead());

            json = sr.ReadToEnd();

            sr.Close();
        }

        /// <summary>
        /// Seeds and reads UserData.json in the same way that CommonLoadJson handles
        /// CommonData.json.
        /// </summary>
        private static void UserLoadJson(out string json, object data = null, int version = -1, string id = "", string aesIV = "", string aesKey = "")
        {
            if (!Directory.Exists(saveDataPath))
            {
                Directory.CreateDirectory(saveDataPath);

                var sw = new StreamWriter(saveDataPath + "/UserData.json");
                WriteData(sw, data, version, id, aesIV, aesKey);
            }
            else if (!File.Exists(saveDataPath + "/UserData.json"))
            {
                var sw = new StreamWriter(saveDataPath + "/UserData.json");
                WriteData(sw, data, version, id, aesIV, aesKey);
            }

            var fi = new FileInfo(saveDataPath + "/UserData.json");

            var sr = new StreamReader(fi.OpenRead());

            json = sr.ReadToEnd();

            sr.Close();
        }
        #endregion
    }
}
