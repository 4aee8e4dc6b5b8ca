using System;


namespace Braranex.SDK.WinForms.MVP {
	/// <summary>
	/// Defines the main properties of a view
	/// </summary>
	public interface IView {

		event EventHandler Initialize;


		event EventHandler Load;

	}


	/// <summary>
	/// Contiene i possibili errori di validazione
	/// </summary>
	public enum ValidationRuleTypes {
		Error = 0,
		Warning = 1
	}

}
