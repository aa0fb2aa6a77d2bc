/*
 * Looks up localized strings from a JSON text table. The first instance to wake up parses the
 * table and picks a language suffix and an optional font; later instances destroy their
 * GameObject. Get then builds a key from a name and the suffix.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LansaNo.Utility {
    public class TextData : MonoBehaviour {
        /// <summary>
        /// Static, so the first instance claims it and later instances in any scene destroy
        /// themselves.
        /// </summary>
        private static TextData _Instance = null;
        public static bool IsInstancing => _Instance != null;

        [SerializeField] private TextAsset _Json = null;
        private class JsonFormat {
            public Dictionary<string, string> Text { get; set; } = new Dictionary<string, string>();
        }
        private static JsonFormat _Data = null;
        private static string _LanguageCode = "";
        private static FontAsset _FontAsset = null;
        public static Font Font => _FontAsset?.Data;

        private void Awake() {
            // 既に自身が存在しているならば自滅する
            if (_Instance != null) {
                Destroy(gameObject);
                return;
            }
            _Instance = this; // 自身をメンバ変数に登録
            // The table is static and is parsed only once; later calls keep the existing data.
            _Data = _Data ?? LitJson.JsonMapper.ToObject<JsonFormat>(_Json.text);

            // Japanese uses unsuffixed keys. Japanese and Simplified Chinese leave _FontAsset
            // unchanged, so Font stays null unless it was set earlier.
            switch (LansaNo.App.AppLanguage.Language) {
            case SystemLanguage.Japanese:
                _LanguageCode = "";
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                _LanguageCode = "_cn";
                break;
            case SystemLanguage.ChineseTraditional:
                _LanguageCode = "_tw";
                _FontAsset = Resources.Load<GameObject>("Font/tw").GetComponent<FontAsset>();
                break;
            default:
                _LanguageCode = "_en";
                _FontAsset = Resources.Load<GameObject>("Font/en").GetComponent<FontAsset>();
                break;
            }
        }

        public static string Get(string name) {
            // Before any instance has woken up, every lookup returns an empty string.
            if (_Data == null) return string.Empty;

            // For example, "title" becomes "title_cn" under Chinese and stays "title" under
            // Japanese.
            var key = name + _LanguageCode;
            // Missing keys return an empty string.
            if (!_Data.Text.ContainsKey(key)) return "";
            return ReplaceEnterCode(_Data.Text[key]);
        }

        /// <summary>
        /// \nを改行コード\\nに置き換える
        /// </summary>
        private static string ReplaceEnterCode(string org) {
            // Converts the two-character sequence of backslash and n stored in the JSON into a
            // real newline.
            return org.Replace(@"\n", "\n");
        }
    }
}
