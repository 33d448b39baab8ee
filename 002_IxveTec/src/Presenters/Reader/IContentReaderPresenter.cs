using IxveTec.Models.Data.Reader;
using IxveTec.Views.Reader;
using System;

namespace IxveTec.Presenters.Reader
{
    public interface IContentReaderPresenter : IDisposable
    {
        /// <summary>
        /// Инициализирует презентер, прежде чем приступить к работе
        /// </summary>
        /// <param name="readerView"></param>
        /// <param name="pageView"></param>
        /// <param name="params"></param>
        /// <returns></returns>
        IContentReaderPresenter Initialize(IContentReaderView readerView, IContentPageView pageView, ReaderStartParams @params);
    }
}
