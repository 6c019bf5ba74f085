
/// <summary>
/// The build's version: version is the full bundle version (support mail, rater), shortVersion
/// is what the server checks.
/// </summary>
public static class CurrentBundleVersion {

	public static readonly string version = "1.0.0";
	public static readonly string shortVersion = "1.0";
}
