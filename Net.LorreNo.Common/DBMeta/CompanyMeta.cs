/*
 * Column names for a company record. They run from short and full name through country, province,
 * city, address, zip, URL and remark, to the registering user and registration time.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class CompanyMeta
    {
        public const string CompanyNameField = "CompanyName";
        public const string CompanyFullNameField = "CompanyFullName";
        public const string CountryField = "Country";
        public const string ProvinceField = "Province";
        public const string CityField = "City";
        public const string AddressField = "Address";
        public const string ZipField = "Zip";
        public const string UrlField = "Url";
        public const string RemarkField = "Remark";
        public const string RegUserField = "RegUser";
        public const string RegTimeField = "RegTime";
    }
}
