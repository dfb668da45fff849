/*
 * Integer ids for warehouses, including Sourcing, CDVN and export sites. Values run from 1 to 56,
 * with no constant for 10.
 */
namespace Egg.Shared.Backend.Domain.Inventory
{
    /// <summary>
    /// These are const, so their values are copied into calling assemblies at compile time.
    /// Changing a number here does not reach callers until they are rebuilt.
    /// </summary>
    public static class WarehouseIdConstants
    {
        public const int Uttara = 1;
        public const int Kallyanpur = 2;
        public const int Banani = 3;
        public const int Mirpur = 4;
        public const int Rajarbagh = 5;
        public const int DhaliBari = 6;
        public const int Hazaribagh = 7;
        public const int Rampura = 8;
        public const int Jatrabari = 9;
        /// <summary>
        /// Value 10 is skipped between Jatrabari (9) and Fakirbari (11).
        /// </summary>
        public const int Fakirbari = 11;
        public const int Panthapath = 12;
        public const int SourcingGT = 13;
        public const int Badda = 14;
        public const int Uttarkhan = 15;
        public const int Mohammadpur = 16;
        public const int CDVNGT = 17;
        public const int Hajiganj = 18;
        public const int CharSyedpur = 19;
        /// <summary>
        /// This is not the same number as MetropolitanAreaIdConstants.Narayanganj, which is 9.
        /// Likewise Jashore is 25 here but 3 there, Khulna is 37 against 4, and Sylhet is 40
        /// against 5.
        /// </summary>
        public const int Narayanganj = 20;
        public const int Nikunja = 21;
        public const int Chaktai = 22;
        public const int Monsurabad = 23;
        public const int Gec = 24;
        public const int Jashore = 25;
        public const int Shewrapara = 26;
        public const int Lalmatia = 27;
        public const int SourcingRampura = 28;
        /// <summary>
        /// One city can have several warehouses under different ids, for example SourcingRampura
        /// 28, CDVNRampura 29 and Rampura 8.
        /// </summary>
        public const int CDVNRampura = 29;
        public const int SourcingChaktai = 30;
        public const int CDVNChaktai = 31;
        public const int SourcingJashore = 32;
        public const int CDVNJashore = 33;
        public const int ExportHemayetpur = 34;
        public const int SourcingKhulna = 35;
        public const int CDVNKhulna = 36;
        public const int Khulna = 37;
        public const int CDVNSylhet = 38;
        public const int SourcingSylhet = 39;
        public const int Sylhet = 40;
        public const int Chairmanbari = 41;
        public const int SourcingRajshahi = 42;
        public const int CDVNRajshahi = 43;
        public const int Rajshahi = 44;
        public const int Lalbag = 45;
        public const int CDVNGazipur = 46;
        public const int SourcingGazipur = 47;
        public const int Gazipur = 48;
        public const int IftekharKhanDaulatpur = 49;
        public const int SourcingMymensingh = 50;
        public const int CDVNMymensingh = 51;
        public const int Mymensingh = 52;
        public const int SourcingPharmacySKS = 53;
        public const int CDVNPharmacyUK = 54;
        public const int UttarkhanPharmacy = 55;
        /// <summary>
        /// Kamarpara, at 56, is the highest id in use.
        /// </summary>
        public const int Kamarpara = 56;
    }
}
