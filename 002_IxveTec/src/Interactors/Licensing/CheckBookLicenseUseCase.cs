/*
 * Validates a course's license activation through the license provider on a thread-pool task and
 * emits an empty Result when validation returns without throwing. Result carries no data; its
 * arrival alone is the success signal. Errors, including cancellation, are logged with the class
 * name and forwarded to OnError.
 */
using System;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using IxveTec.Configuration;
using IxveTec.Exceptions.Accounts;
using IxveTec.Exceptions.Web;
using IxveTec.Providers;

namespace IxveTec.Interactors.Licensing;

public class CheckBookLicenseUseCase: BaseUseCase<CheckBookLicenseUseCase.Result, CheckBookLicenseUseCase.Params>
{       
    public class Params{
        public string CourseId { get; private set; }

        public Params(string courseId)
        {
            CourseId = courseId;
        }
    }

    public class Result{
        public Result(){}
    }

    private ILog Log;
    private IAppConfiguration AppConfig;    
    private ICourseLicenseProvider LicenseProvider;  

    public CheckBookLicenseUseCase(
        ILog log, 
        IAppConfiguration appConfig,        
        ICourseLicenseProvider licenseProvider     
    ){
        this.Log = log;
        this.AppConfig = appConfig;
        this.LicenseProvider = licenseProvider;     
    }

    protected override IObservable<Result> BuildObservable(Params param)
    {        
        return Observable.Create<Result>(
            (observer, token) =>
            {
	            return Task.Run(()=>
	            {                    
	                try
	                {   
	                    LicenseProvider.ValidateCourceActivation(param.CourseId);
                        // Cancellation is checked only after validation finishes, so a
                        // subscription disposed during validation ends as
                        // OperationCanceledException rather than a Result.
                        token.ThrowIfCancellationRequested();

	                    var result = new Result();
	                    
	                    observer.OnNext(result);
	                }
                    catch (Exception err)
                    {                        
                        Log.Error(this.GetType().Name+" "+err.Message);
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
