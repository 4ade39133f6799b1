/*
 * Enum with two values, Local (0) and Global (1).
 */
namespace BowTieServer.Shared {
	using System.Reflection;
	using BowTieServer.Web.Shared;

	[Obfuscation] [TypeScriptDTO]
	public enum GloLoModes { Local, Global}
}
