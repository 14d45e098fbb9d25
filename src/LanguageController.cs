/*
 * Keeps a static table of localized strings and looks them up by code. Russian text is chosen on
 * Russian systems and English on all others.
 */
using UnityEngine;

public class LanguageController : MonoBehaviour {

	public class Trans {
		public string code;
		public string[] val;

		public Trans(string code, string[] val){
			this.code = code;
			this.val = val;
		}
	}

	/// <summary>
	/// Each val array holds the Russian string at index 0 and the English string at index 1, and
	/// GetString reads only these two.
	/// </summary>
	public static Trans[] translations = new Trans[] {
		new Trans("unity_failed", new string[]{"Не удалось загрузить видео. Проверьте соединение с интернетом","Failed to load the video. Check internet connection"}),
		new Trans("share", new string[]{"Мой рекорд: ", "My score: "}),
		new Trans("app_name", new string[]{" в приложении Бутылка Переворот 3D Игра ", " in app Bottle Flip 3D Game "}),
		new Trans("tutor1", new string[]{"Проведи по экрану вверх", "Swipe up"}),
		new Trans("video", new string[]{"Открыть новый элемент за просмотр рекламы?", "Open new element for viewing ads?"}),
		new Trans("yes", new string[]{"Да", "Yes"}),

	};
	
	public static string GetString(string s){
		for(int i = 0; i < translations.Length; i++){
			if(translations[i].code == s){
				if (Application.systemLanguage == SystemLanguage.Russian) {
					return translations[i].val[0];
				}else{
					return translations[i].val[1];
				}
			}
		}
		// Unknown codes come back unchanged, so GetString("missing") yields "missing".
		return s;
	}
}
