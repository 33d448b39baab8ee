/*
 * Exception with a fixed Russian message, signalling that the user cancelled a book download.
 */
using System;

namespace IxveTec
{
    /// <summary>
    /// Прерываение закачки пользователем
    /// </summary>
    public class BookDownloadingTerminatedException : Exception
    {
        public BookDownloadingTerminatedException()
            :base("Закачка прервана пользователем!")
        {

        }
    }
}
