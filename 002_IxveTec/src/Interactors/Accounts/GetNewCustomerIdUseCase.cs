/*
 * Asks the web API for a new customer id on a background task and emits that integer, or the
 * exception the call throws, before completing.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Web;

namespace IxveTec.Interactors.Accounts
{
    class GetNewCustomerIdUseCase : BaseUseCase<int, object>
    {
        IWebApi NormeviaWebServiceProvider;

        public GetNewCustomerIdUseCase(
            IWebApi webApi)
        {
            NormeviaWebServiceProvider = webApi;
        }

        protected override IObservable<int> BuildObservable(object param)
        {
            return Observable.Create<int>(observer => Task.Run(() =>
            {
                try
                {   
                    // CreateCustomerId runs synchronously inside Task.Run, so the subscribing
                    // thread does not wait on the call.
                    observer.OnNext(NormeviaWebServiceProvider.CreateCustomerId());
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
