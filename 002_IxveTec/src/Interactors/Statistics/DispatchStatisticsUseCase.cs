/*
 * Asks the statistics handler to process its queued entries on a thread-pool task and emits null
 * when that call returns. The parameter is ignored.
 */
using System;
using System.Reactive.Linq;
using IxveTec.Configuration;
using IxveTec.Handlers;
using IxveTec.Providers;

namespace IxveTec.Interactors.Statistics
{		
    /// <summary>
    /// Класс, реализующий вызов метода обработки очереди статистики
    /// </summary>
    internal class DispatchStatisticsUseCase: BaseUseCase<object, object>
    {
        private ILog Log;
        private IStatisticsHandler StatisticsHandler;

        public DispatchStatisticsUseCase(
             ILog log, 
             IStatisticsHandler statisticsHandler
        ){
            this.Log = log;
            this.StatisticsHandler = statisticsHandler;
        }

        protected override IObservable<object> BuildObservable(object param)
        {
            return Observable.Create<object>(
                (observer) =>
                {
                    return System.Threading.Tasks.Task.Run(()=>
                    {
                        try
                        {
                            this.StatisticsHandler.DispatchStatistics();
                            observer.OnNext(null);
                        }
                        catch (Exception err)
                        {
                            // The error is forwarded to the subscriber before it is written to the
                            // log with the class name and message.
                            observer.OnError(err);
                            Log.Error(this.GetType().Name+" "+err.Message);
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
}
