namespace NativeBindings {
	/// <summary>
	/// The modem APN table. No wrapper reads entries from it yet, so it holds none.
	/// </summary>
	public struct CModemAPNTable { }

	// Older-generation types that only Module1's externs name.
	public struct CModemAPN { }
	public struct bm { }
}
