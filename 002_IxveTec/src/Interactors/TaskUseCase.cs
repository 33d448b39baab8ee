using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace IxveTec.Interactors
{
    /// <summary>
    /// Базовый класс случани по выполнению определенных действий в асинхронном режиме (с применением Task)
    /// </summary>
    /// <typeparam name="TResult">Тип данных результата выполнения модуля</typeparam>
    /// <typeparam name="TParams">Тип входящих параметров для запуска модуля</typeparam>
    public abstract class TaskUseCase<TResult, TParams> : BaseUseCase<TResult, TParams>
    {
        /// <summary>
        /// Метод, который должен быть реализован и который генерирует Task
        /// </summary>
        /// <param name="param">Входящие параментры для построения Task</param>
        /// <returns>Объект <see cref="Task{TResult}"/></returns>
        protected abstract Task<TResult> RunTaskAsync(TParams param);

        /// <summary>
        /// Метод, с помощью которого строится <see cref="IObservable"/> объект
        /// </summary>
        /// <param name="param">Входящие параментры для построения Observable</param>
        /// <returns>Объект <see cref="IObservable"/></returns>
        protected override IObservable<TResult> BuildObservable(TParams param)
        {
            return Observable.Create<TResult>(observer =>
            {
                Task task = Task.Run(async () =>
                {
                    try
                    {
                        observer.OnNext(await RunTaskAsync(param));
                    }
                    catch (Exception ex)
                    {
                        observer.OnError(ex);
                    }
                    finally
                    {
                        observer.OnCompleted();
                    }
                });

                return task;
            });
        }
    }
}
