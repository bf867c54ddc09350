// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming

enum MatchState : int {
	/// <summary>
	/// HasSymbolAndMatch equals HasSymbol | HasMatch, so values combine as bits.
	/// </summary>
	HasSymbol = 0x1,
	HasMatch = 0x2,
	HasSymbolAndMatch = 0x3,
}
