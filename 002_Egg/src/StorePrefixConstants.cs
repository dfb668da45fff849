/// <summary>
/// Prefix strings for two stores; the Pharmacy prefix starts with a slash.
/// </summary>
public static class StorePrefixConstants
{
    public const string Pelretec = "";
    public const string Pharmacy = "/pharmacy";
}
