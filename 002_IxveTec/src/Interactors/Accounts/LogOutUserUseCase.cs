/*
 * Logs the user out on a background task. It clears the account manager's current user and stops
 * the book indexer and book downloader background handlers. It then emits null and completes.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Providers;
using IxveTec.Services.Background;

namespace IxveTec.Interactors.Accounts
{
    class LogOutUserUseCase : BaseUseCase<object, object>
    {
        IAccountManager _accountManager;
        BookIndexerBackgroundServiceHandler _indexHandler;
        BookDownloaderBackgroundServiceHandler _downloaderHandler;
        public LogOutUserUseCase(
            IAccountManager accountManager,
            BookIndexerBackgroundServiceHandler indexHandler,
            BookDownloaderBackgroundServiceHandler downloaderHandler)
        {
            _accountManager = accountManager;
            _indexHandler = indexHandler;
            _downloaderHandler = downloaderHandler;
        }

        protected override IObservable<object> BuildObservable(object param)
        {
            return Observable.Create<object>(observer => Task.Run(() =>
            {
                try
                {   
                    // The user is cleared first, so if stopping a handler throws, the error
                    // reaches OnError with the user already cleared; if the indexer's Stop throws,
                    // the downloader is not stopped.
                    _accountManager.CurrentUser = null;
                    _indexHandler.Stop();
                    _downloaderHandler.Stop();
                    // The emitted null carries no data and only signals that all three steps
                    // finished.
                    observer.OnNext(null);
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                }
                finally
                {
                    observer.OnCompleted();
                }
            }));
        }       
    }
}
