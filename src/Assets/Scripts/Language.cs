/*
 * Maps each Language.Type value to a short language code and back, using two switch tables that
 * have to be kept in step; anything outside them gives string.Empty or None.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015 {
	public class Language {
		/// <summary>
		/// Values count up from English = 0 to Hungary = 13, which LanguageBox relies on when it
		/// casts loop counters to this type and stores the int in PlayerPrefs.
		/// </summary>
		public enum Type {
			None = -1, English = 0, German, Russian, Portuguese_Brazil, Italian, French, Spanish, Turkish, Japanese, Korean, Traditional_Chinese, Simpified_Chinese, Polish, Hungary
		};
		private static Dictionary<string, int> kb;
		public Language () {
		}
		/// <summary>
		/// None, or any undefined value cast to this type, falls to default and yields an empty
		/// string.
		/// </summary>
		public static string TypeToCode (Language.Type _type) {
			switch (_type) {
			case Language.Type.English:
				return "en";
			case Language.Type.German:
				return "de";
			case Language.Type.Russian:
				return "ru";
			case Language.Type.Portuguese_Brazil:
				return "ptbr";
			case Language.Type.Italian:
				return "it";
			case Language.Type.French:
				return "fr";
			case Language.Type.Spanish:
				return "es";
			case Language.Type.Turkish:
				return "tr";
			case Language.Type.Japanese:
				return "jp";
			case Language.Type.Korean:
				return "ko";
			case Language.Type.Traditional_Chinese:
				return "zh";
			case Language.Type.Simpified_Chinese:
				return "cn";
			case Language.Type.Polish:
				return "pl";
			case Language.Type.Hungary:
				return "hu";
			default:
				return string.Empty;
			}
		}
		/// <summary>
		/// Matching is exact and case-sensitive, so "EN" or a null code gives None;
		/// Portuguese_Brazil uses the four-letter code "ptbr".
		/// </summary>
		public static Language.Type CodeToType (string _code) {
			switch (_code) {
			case "en":
				return Language.Type.English;
			case "de":
				return Language.Type.German;
			case "ru":
				return Language.Type.Russian;
			case "ptbr":
				return Language.Type.Portuguese_Brazil;
			case "it":
				return Language.Type.Italian;
			case "fr":
				return Language.Type.French;
			case "es":
				return Language.Type.Spanish;
			case "tr":
				return Language.Type.Turkish;
			case "jp":
				return Language.Type.Japanese;
			case "ko":
				return Language.Type.Korean;
			case "zh":
				return Language.Type.Traditional_Chinese;
			case "cn":
				return Language.Type.Simpified_Chinese;
			case "pl":
				return Language.Type.Polish;
			case "hu":
				return Language.Type.Hungary;
			default:
				return Language.Type.None;
			}
		}
	}
}
