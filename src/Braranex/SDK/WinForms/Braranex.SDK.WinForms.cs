namespace Braranex.SDK.WinForms {
	/// <summary>
	/// Contiene i possibili valori relativi alla possibilit?di ridimensionare le interfacce in base
	/// alla diversa risoluzione degli schermi
	/// </summary>
	/// <remarks>http://msdn.microsoft.com/it-it/library/windows/desktop/dn469266.aspx</remarks>
	public enum ScreenDpiZooms {
		/// <summary>
		/// non determinabile
		/// </summary>
		Unknown = -1,
		/// <summary>
		/// Nessun aumento di risoluzione
		/// </summary>
		Normal = 0,
		/// <summary>
		/// 125% (da 96 a 120)
		/// </summary>
		Zoom125 = 1,
		/// <summary>
		/// 150 % (da 120 a 144)
		/// </summary>
		Zoom150 = 2
	}

}
