/*
 * Shared HTTP header name and MIME value for labelling content as JSON.
 */
namespace IxveTec.Models.Web
{
    public static class WebConsts
    {
        public const string HTTP_HEADER_CONTENT_TYPE = "Content-Type";
        public const string MIME_TYPE_JSON = "application/json";
    }
}
