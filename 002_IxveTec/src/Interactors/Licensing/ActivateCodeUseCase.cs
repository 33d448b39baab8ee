/*
 * Sends an activation code to the web API on a thread-pool task and emits true once the call
 * returns. A failed activation surfaces only as an exception through OnError, so subscribers never
 * receive false from this use case.
 */
using System;
using System.Reactive.Linq;
using IxveTec.Configuration;
using IxveTec.Exceptions.Accounts;
using IxveTec.Exceptions.Web;
using IxveTec.Web;

namespace IxveTec.Interactors.Licensing;

internal class ActivateCodeUseCase: BaseUseCase<bool, string>
{           
    private IWebApi WebApi;    

    public ActivateCodeUseCase(
        IWebApi webApi   
    ){
        this.WebApi = webApi;    
    }
    
    protected override IObservable<bool> BuildObservable(string param)
    {
        return Observable.Create<bool>(
            (observer) =>
            {
                return System.Threading.Tasks.Task.Run(()=>
                {   
                    try
                    {   
                        // The code string is forwarded unchanged; there is no empty or null check
                        // here.
                        this.WebApi.ActivateCode(param);
                        observer.OnNext(true);
                    }
                    catch (Exception err)
                    {
                        observer.OnError(err);
                    }
                    finally
                    {
                        observer.OnCompleted();
                    } 
                });
            }
        );
    }
}
