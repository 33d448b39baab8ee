/*
 * Declares a book downloader that takes a download request by book id or a termination request. It
 * exposes the current book and state and reports through three callbacks: begin and progress
 * receive a string and two longs, and completion receives a string and an exception.
 */
using System;

namespace IxveTec.Handlers
{
    public interface IBookDownloader
    {
        string CurrentBookId { get; }
        BookDownloader.States CurrentState { get; }

        Action<string, long, long> OnBeginDownload { get; set; }
        Action<string, long, long> OnProgress { get; set; }
        Action<string, Exception> OnComplete { get; set; }

        void RequestTermination();
        bool RequestDownload(string bookId);
    }
}
