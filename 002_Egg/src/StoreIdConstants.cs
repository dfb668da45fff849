/// <summary>
/// Integer store ids; None is 0, and the other ids are sparse, running from 1 to 34.
/// </summary>
public static class StoreIdConstants
{
    public const int None = 0;
    public const int Pelretec = 1;
    public const int CyroNor = 2;
    public const int Ralveren = 28;
    public const int Renvaza = 30;
    public const int Telbetor = 31;
    public const int Pharmacy = 33;
    public const int PelretecDaily = 34;
}
