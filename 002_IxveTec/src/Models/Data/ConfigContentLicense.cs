/*
 * License section of a book's configuration JSON.
 */
namespace IxveTec.Models.Data
{
    public class ConfigContentLicense
    {
        public bool IsUnlimitedLicense { get; set; }
    }
}
