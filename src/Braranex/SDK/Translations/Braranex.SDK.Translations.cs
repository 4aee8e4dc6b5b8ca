#region Using directives

using System.Collections.Generic;



#endregion

namespace Braranex.SDK.Translations {
	#region "Interfaces"


	/// <summary>
	/// Defines the contract for translation item
	/// </summary>
	public interface ITranslationItem {

		string Key { get; }


		string Value { get; }

	}


	/// <summary>
	/// Defines the contract for translations data sources
	/// </summary>
	public interface ITranslationsDataSource {

		bool CheckDataSourceAvailability();


		bool CheckTranslationKeyExistence(string key);


		bool TryCreateTranslationKey(string key);


		Dictionary<string, string> GetTranslations(string key);

	}


	#endregion

	#region "Definitions"

	/// <summary>
	/// Contiene i possibili stati di caricamento delle traduzioni
	/// </summary>
	public enum TranslationsAvailabilities {
		NotAvailables = 0,
		OnLoading = 1,
		Availables = 2
	}


	#endregion

}
