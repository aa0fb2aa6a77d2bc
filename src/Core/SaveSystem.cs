/*
 * Stores subclass data as JSON, wrapped as a BinaryFormatter string and encrypted with
 * AES-128-CBC, in game.bin. A SHA-256 hex digest of that file is kept in system.bin so a load can
 * detect a changed or damaged file. Awake seeds system.bin from the Android internal files
 * directory, or by saving fresh data if it has no copy, then loads. Load reads system.bin, checks
 * game.bin against its hash, decrypts it and hands the JSON to LoadJson; on a mismatch it rewrites
 * both files from the current _AppData. Subclasses supply the key, IV, JSON parsing and completion
 * hooks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using LansaNo.Utility;

namespace LansaNo.Core
{
	public abstract class SaveSystem : Singleton<SaveSystem>
	{
		private const string SystemFile = "system.bin";
		private const string GameFile = "game.bin";
		/// <summary>
		/// Both strings are turned into bytes with UTF-8 and used as the AES IV and key, so with
		/// the 128-bit settings each must encode to exactly 16 bytes.
		/// </summary>
		protected abstract string AesIV { get; }
		protected abstract string AesKey { get; }

		/// <summary>
		/// When true, Save returns before writing anything and CompletedSave is not called.
		/// </summary>
		public bool IsIgnoreSave { get; set; }
		
		protected virtual SaveDataBase _AppData { get; set; }

		protected abstract void LoadJson(string json);
		protected abstract void CompletedSave();
		protected abstract void CompletedLoad();

		protected virtual void Awake()
		{
			if (Instance != this)
			{
				Destroy(gameObject);    // インスタンスを削除
				return;
			}
			if (transform.parent == null)
			{
				// DontDestroyOnLoadだとemptyに親を作っていないとダメみたい
				DontDestroyOnLoad(gameObject);
			}

			// If system.bin exists neither here nor in the Android files directory, Save writes
			// both files from the current _AppData before Load runs.
			CheckExistFile(SystemFile, () =>
			{
				Save();
			});

			Load();
		}

		/// <summary>
		/// セーブファイルが無い場合は一時領域から参照
		/// </summary>
		/// <param name="path"></param>
		/// <param name="act"></param>
		private void CheckExistFile(string path, UnityAction act)
		{
			// Nothing happens when the file already exists at Utility.GetPath.
			if (!File.Exists(Utility.Utility.GetPath(path)))
			{
				var org = GetInternalPath() + "/" + path;
				if(File.Exists(org))
				{
					File.Copy(org, Utility.Utility.GetPath(path));
				} 
				else
				{
					act();
				}
				
			}
		}

		// データ保存
		public void Save()
		{
			if (IsIgnoreSave) return;

			var json = JsonMapper.ToJson(_AppData);
			using (var memoryStream = new MemoryStream())
			{
				var bf = new BinaryFormatter();

				// The JSON string itself is serialized by BinaryFormatter before encryption, which
				// is why Load casts the deserialized object back to string.
				bf.Serialize(memoryStream, json);

				memoryStream.Position = 0;

				var org = memoryStream.GetBuffer();
				// 暗号化
				var data = EnCrypt(org);

				using (var fileStream = new FileStream(Utility.Utility.GetPath(GameFile), FileMode.Create, FileAccess.ReadWrite))
				{
					fileStream.Write(data, 0, data.Length);
					fileStream.Position = 0;

					// ハッシュ値を作る(両からファイルから呼ぶ時にファイルが壊れていないかチェックするため)
					if (!_System.IsLoaded)
					{
						// Reading system.bin first fills Version and HashCode before HashCode is
						// replaced and the file is rewritten.
						LoadSystemData();
					}
					// The hash covers the encrypted bytes just written; GetHash rewinds the stream
					// itself.
					_System.HashCode = GetHash(fileStream);
				}
			}

			using (var writer = new BinaryWriter(new FileStream(Utility.Utility.GetPath(SystemFile), FileMode.Create, FileAccess.Write)))
			{
				// system.bin is written after game.bin so that its HashCode matches the new game
				// file.
				_System.Save(writer);
				_System.IsLoaded = true;
			}

			CompletedSave();
		}

		private void LoadSystemData()
		{
			try
			{
				using (var reader = new BinaryReader(new FileStream(Utility.Utility.GetPath(SystemFile), FileMode.Open, FileAccess.Read)))
				{
					_System.Load(reader);
				}
			}
			catch
			{

			}
		}

		// データ読込み
		private void Load()
		{
			// Failures here are swallowed, which leaves HashCode null if system.bin cannot be
			// read; the check below treats that as damage.
			LoadSystemData();

			try
			{
				using (FileStream fileStream = new FileStream(Utility.Utility.GetPath(GameFile), FileMode.Open, FileAccess.Read))
				{
					Debug.Log(fileStream.Name);

					// ハッシュ値が合致しなければ何らかの原因でリトライ
					var hash = GetHash(fileStream);

					// An empty or mismatched hash throws a marker exception, and the catch below
					// turns it into a full Save.
					if (string.IsNullOrEmpty(_System.HashCode) || _System.HashCode != hash)
					{
						Debug.LogError("ファイル破損");
						throw(new Exception("retry"));
					}

					var org = new byte[fileStream.Length];
					fileStream.Read(org, 0, org.Length);

					fileStream.Position = 0;

					// 復号
					var crypt = Decrypt(org);

					// The binder throws for every type it is asked to resolve, so the stream is
					// accepted only when deserializing it needs no type lookup.
					BinaryFormatter bf = new BinaryFormatter();
					// 文字列以外の型は読み込まない
					bf.Binder = new StringOnlyBinder();

					using (var memoryStream = new MemoryStream(crypt))
					{
						var json = (string)bf.Deserialize(memoryStream);

						LoadJson(json);
					}
				}
			}
			catch(Exception ex)
			{
				// Only the marker exception leads to a save. Any other failure, such as a missing
				// game.bin or a decryption error, is ignored, and CompletedLoad still runs.
				if(ex.Message.Equals("retry"))
				{
					Save();
				}
            }
			CompletedLoad();
		}


		private byte[] EnCrypt(byte[] org)
		{
			var rijndael = new RijndaelManaged();
			rijndael.BlockSize = 128;
			rijndael.KeySize = 128;
			rijndael.Padding = PaddingMode.PKCS7;
			rijndael.Mode = CipherMode.CBC;
			rijndael.Key = Encoding.UTF8.GetBytes(AesKey);	// 暗号鍵(128bit)
			rijndael.IV = Encoding.UTF8.GetBytes(AesIV);
			
			byte[] enc = null;
			using (var memoryStream = new MemoryStream())
			using (var cryptStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(), CryptoStreamMode.Write))
			{
				cryptStream.Write(org, 0, org.Length);
				cryptStream.FlushFinalBlock();
				
				enc = memoryStream.ToArray();
			}
			return enc;
		}



		private byte[] Decrypt(byte[] org)
		{
			var rijndael = new RijndaelManaged();
			rijndael.BlockSize = 128;
			rijndael.KeySize = 128;
			rijndael.Padding = PaddingMode.PKCS7;
			rijndael.Mode = CipherMode.CBC;
			rijndael.Key = Encoding.UTF8.GetBytes(AesKey);	// 暗号鍵(128bit)
			rijndael.IV = Encoding.UTF8.GetBytes(AesIV);
			
			var dec = new Byte[org.Length];
			using (var cryptStream = new CryptoStream(new MemoryStream(org), rijndael.CreateDecryptor(), CryptoStreamMode.Read))
			{
				cryptStream.Read(dec, 0, dec.Length);
			}
			return dec;
		}

		/// <summary>
		/// Returns the SHA-256 of the whole file as 64 lowercase hex characters. The position is
		/// reset to 0 on entry and on exit, so callers can read or write from the start right
		/// after.
		/// </summary>
		private static string GetHash(FileStream file)
		{
			file.Position = 0;

			var sha = SHA256.Create();

			var hashBytes = sha.ComputeHash (file);
			var buffer = new StringBuilder();
			foreach(byte b in hashBytes)
			{
			    buffer.Append (b.ToString ("x2"));
			}

			file.Position = 0;

			return buffer.ToString();
		}


		private string GetInternalPath()
		{
			// Asks the current Android activity for getFilesDir through JNI and returns its
			// canonical path.
			using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (var currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			using (var fileObject = currentActivity.Call<AndroidJavaObject>("getFilesDir"))
			{
				return fileObject.Call<string>("getCanonicalPath");
			}
		}

		private sealed class StringOnlyBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				throw new SerializationException(typeName);
			}
		}


		[Serializable]
		public class SystemData
		{
			/// <summary>
			/// Save always writes this constant, not the Version field.
			/// </summary>
			private const int VersionCode = 1;

			public bool IsLoaded { get; set; }
			public int Version = VersionCode;

			public string HashCode;		// ハッシュ値

			public void Save(BinaryWriter w)
			{
				// The layout is a random int, the version, two random ints, the length-prefixed
				// HashCode, then two random ints. Load must read the same sequence, and it
				// discards the random values.
				w.Write(Utility.Utility.GetRandom(int.MaxValue));

				w.Write(VersionCode);

				w.Write(Utility.Utility.GetRandom(int.MaxValue));
				w.Write(Utility.Utility.GetRandom(int.MaxValue));

				w.Write(HashCode);

				w.Write(Utility.Utility.GetRandom(int.MaxValue));
				w.Write(Utility.Utility.GetRandom(int.MaxValue));
			}

			public void Load(BinaryReader r)
			{
				r.ReadInt32();

				Version = r.ReadInt32();

				r.ReadInt32();
				r.ReadInt32();

				HashCode = r.ReadString();

				r.ReadInt32();
				r.ReadInt32();
			}
		}

		/// <summary>
		/// Shared by Save, LoadSystemData and Load; IsLoaded turns true only after Save has written
		/// system.bin.
		/// </summary>
		private SystemData _System = new SystemData();

		[Serializable]
		public class SaveDataBase
		{
		}
	}
}
