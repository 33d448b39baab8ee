/*
 * Signals that a book's license has expired; its message always comes from the resource strings.
 */
using System;

namespace IxveTec.Exceptions
{
    public class BookLicenseExpiredException : Exception
    {
        /// <summary>
        /// Set only by the bookStoreUrl constructor; the parameterless one leaves it null.
        /// </summary>
        public string BookStoreUrl;

        public BookLicenseExpiredException()
            : base(Resources.Strings.ReaderBookLicenseErrorDescription)
        {}
        public BookLicenseExpiredException(string bookStoreUrl)
            : base(Resources.Strings.ReaderBookLicenseErrorDescription)
        {
            BookStoreUrl = bookStoreUrl;
        }
    }
}
