using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace IxveTec.Interactors
{
    /// <summary>
    /// Базовый класс случани по выполнению определенных действий
    /// </summary>
    /// <typeparam name="TResult">Тип данных результата выполнения модуля</typeparam>
    /// <typeparam name="TParams">Тип входящих параметров для запуска модуля</typeparam>
    public abstract class BaseUseCase<TResult, TParams> : IBaseUseCase, IDisposable
    {
        /// <summary>
        /// Объект, который подключается к основным процессам
        /// он должен быть вызван для корректной работы ReactiveX
        /// </summary>
        protected CompositeDisposable Disposables;

        /// <summary>
        /// Метод, который должен быть реализован и который генерирует объект Observable
        /// </summary>
        /// <param name="param">Входящие параментры для построения объекта Observable</param>
        /// <returns>Объект-наблюдатель <see cref="IObservable"/></returns>
        protected abstract IObservable<TResult> BuildObservable(TParams param);

        /// <summary>
        /// Конструктор
        /// </summary>
        protected BaseUseCase()
        {
            this.Disposables = new CompositeDisposable();
        }

        /// <summary>
        /// Запуск выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        /// <param name="observer">Объект, вызывающий события OnNext, OnError и OnCompleted при выполнении метода <see cref="BuildObservable(TParams)"/></param>
        public void Execute(TParams param, IObserver<TResult> observer)
        {
            Disposables.Add(BuildObservable(param).Subscribe(observer));
        }

        /// <summary>
        /// Запуск выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        /// <param name="onNext">Функция вызова в случае успешного выполнения задачи по построению Observable</param>
        /// <param name="onError">Функция вызова в случае NOT SUCCESSFUL выполнения задачи по построению Observable</param>
        /// <param name="onComplete">Функция вызова после выполнения задач по построению Observable</param>
        public void Execute(TParams param, Action<TResult> onNext, Action<Exception> onError, Action onComplete)
        {
            Disposables.Add(BuildObservable(param).Subscribe(onNext, onError, onComplete));
        }

        /// <summary>
        /// Запуск выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        /// <param name="onNext">Функция вызова в случае успешного выполнения задачи по построению Observable</param>
        /// <param name="onComplete">Функция вызова после выполнения задач по построению Observable</param>
        public void Execute(TParams param, Action<TResult> onNext, Action onComplete)
        {
            Disposables.Add(BuildObservable(param).Subscribe(onNext, onComplete));
        }

        /// <summary>
        /// Запуск выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        /// <param name="onNext">Функция вызова в случае успешного выполнения задачи по построению Observable</param>
        public void Execute(TParams param, Action<TResult> onNext)
        {
            Disposables.Add(BuildObservable(param).Subscribe(onNext));
        }

        /// <summary>
        /// Запуск выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        /// <param name="onError">Функция вызова в случае NOT SUCCESSFUL выполнения задачи по построению Observable</param>
        /// <param name="onComplete">Функция вызова после выполнения задач по построению Observable</param>
        public void Execute(TParams param, Action<Exception> onError, Action onComplete)
        {
            Disposables.Add(BuildObservable(param).Subscribe(x => { }, onError, onComplete));
        }

        /// <summary>
        /// Запуск выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        /// <param name="onComplete">Функция вызова после выполнения задач по построению Observable</param>
        public void Execute(TParams param, Action onComplete)
        {
            Disposables.Add(BuildObservable(param).Subscribe(x => { }, 
                (x) => { onComplete?.Invoke(); }, onComplete));
        }

        /// <summary>
        /// Запуск выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        public void Execute(TParams param)
        {
            Disposables.Add(BuildObservable(param).Subscribe());
        }

        /// <summary>
        /// Результат выполнения задания
        /// </summary>
        /// <param name="param">Входящие параметры</param>
        /// <returns>Результат выполнения работы, которая была выполнена в методе <see cref="BuildObservable(TParams)"/></returns>
        public async Task<TResult> FirstOrDefaultAsync(TParams param)
        {
            return await BuildObservable(param).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Метод для освобождения памяти от фоновых заданий
        /// </summary>
        public virtual void Dispose()
        {
            Disposables.Dispose();
        }
    }
}
