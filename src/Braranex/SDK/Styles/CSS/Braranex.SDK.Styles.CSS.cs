#region Using directives





#endregion

namespace Braranex.SDK.Styles.CSS {
	/// <summary>
	/// Contiene i possibili valori di tipo colore
	/// </summary>
	public enum ColorValueTypes {
		Name,		// tipo colore nome
		Rgb			// tipo colore RGB
	}

	/// <summary>
	/// Contiele i possibili tipi di coordinata
	/// </summary>
	public enum CoordinateValueTypes {
		Pixel
	}
	public enum CssItemFloatValues {
		None,
		Left,
		Right
	}

	/// <summary>
	/// Contiene le possibili modalita di posizione di un css item
	/// </summary>
	public enum CssItemPositions {
		Absolute,
		Fixed,
		Relative
	}

	/// <summary>
	/// Tipi di visualizzazione di un tag
	/// </summary>
	public enum DisplayTypes {
		Inline,
		Block
	}

	public enum FontStyles {
		Normal,
		Italic
	}
	public enum FontWheight {
		Normal,
		Bold
	}




	public interface ICssStyle {
		string Id { get; set; }
		string Class { get; set; }
		string Style { get; set; }
	}
	public interface ICssValue {
		bool Important { get; set; }
	}
	public enum SelectorTypes {
		ClassSelector = 1,
		TypeSelector = 2,
		IdSelector = 3,
		InsideSelector = 4,
		UnknownSelector = 5,
		Custom = 6
	}

	/// <summary>
	/// Contiene le enunerazioni dei valori che pu?essere utilizzati x valorizzare la dimensione di un dom element
	/// </summary>
	public enum SizeValueTypes {
		Auto,		// tipo automatico
		Pixel,		// tipo pixel (valore 100-)
		Percentage	// tipo percentuale (valore 0-100%)
	}


	/// <summary>
	/// Possibili allineamenti del testo nel padre
	/// </summary>
	/// <remarks>Aggiunto Left al posto di start- </remarks>
	public enum TextAlignments {
		Left = -10,
		Center = 0,
		Justify = 1,
		Right = 10
	}

	public enum TextDecorations {
		Normal,
		Underline
	}
	public enum VerticalAlignements {
		Top,
		Middle,
		Bottom
	}


	public enum WrapTypes {
		Normal
	}

	/// <summary>
	/// Possibili valori dei tipi di gradiente
	/// </summary>
	public enum GradientsTypes {
		Linear,
		Radial
	}

	/// <summary>
	/// Possibili valori di orientamento del gradiente
	/// </summary>
	public enum GradientOrientations {
		TopToBottom,
		BottomToTop,
		LeftToRight,
		RightToLeft
	}


	/// <summary>
	/// Possibili valori di tipo offset del colore del gradiente
	/// </summary>
	public enum GradientColorOffsetTypes {
		Pixel,
		Percentage
	}
}
