/*
 * Exposes an observable request stream and an observer that accepts responses.
 */
using System;

namespace Normevia.ViewModels {
    public interface IBookContentViewModel {
        IObservable<IBaseRequest> Request { get; }
        IObserver<IBaseResponse> Response { get; }
    }
}
