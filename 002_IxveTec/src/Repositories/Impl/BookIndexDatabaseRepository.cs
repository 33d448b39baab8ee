using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Database;
using IxveTec.Models.Database;
using IxveTec.Models.Database.BookList;
using SQLiteNetExtensions.Extensions;

namespace IxveTec.Repositories.Impl
{
    /// <summary>
    /// Содержит свойства и методы, реализующие интерфейс IBookIndexRepository
    /// предназначенный для работы с хранилищем данных сведенй о книгах
    /// </summary>
    public class BookIndexDatabaseRepository : IBookIndexRepository, IDisposable
    {
        /// <summary>
        /// Экзмепляр подключения к базе данных
        /// </summary>
        private SQLite.SQLiteConnection ConnectionInstance;

        /// <summary>
        /// Экземпляр провайдера хранилища
        /// </summary>
        private IAppBookStorageIndexDatabaseProvider DbProvider;

        /// <summary>
        /// Метод возвращает записанное значение в формате string в таблице значений
        /// </summary>
        /// <param name="key">Ключ значения</param>
        /// <returns>Возвращает значение в таблице по переданному ключу value</returns>
        private string GetStorageValue(string key)
        {
            lock (this.ConnectionInstance)
            {
                return (this.ConnectionInstance.Table<ValuesTable>()
                    .Where(item => item.Key == key)
                    .FirstOrDefault() ?? new ValuesTable())
                        .Value;
            }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="dbProvider">Экземпляр провайдера хранилища</param>
        public BookIndexDatabaseRepository(IAppBookStorageIndexDatabaseProvider dbProvider)
        {
            this.DbProvider = dbProvider;
            this.ConnectionInstance = this.DbProvider.GetNewConnection();
        }

        /// <summary>
        /// Получает все записи из хранилища
        /// </summary>
        /// <returns>Список элетентов модели данных BooksTableModel</returns>
        public List<BooksTableModel> GetAll()
        {
            lock (this.ConnectionInstance)
            {
                return this.ConnectionInstance.GetAllWithChildren<BooksTableModel>();
            }
        }

        /// <summary>
        /// Поиск записи по её идентификатору
        /// </summary>
        /// <param name="id">Идентификатор записи</param>
        /// <returns>Возвращает экземпляр элемента, если запись найдена, иначе null</returns>
        public BooksTableModel FindById(int id)
        {
            lock (this.ConnectionInstance)
            {
                return this.ConnectionInstance.GetWithChildren<BooksTableModel>(id);
            }
        }

        /// <summary>
        /// Поиск записей по источнику данных
        /// </summary>
        /// <param name="itemSource">Источник данных книги</param>
        /// <returns>Список найденных элементов</returns>
        public List<BooksTableModel> GetAllByItemSource(BookIndexRepositoryItemSourceEnum itemSource)
        {
            lock (this.ConnectionInstance)
            {
                return this.ConnectionInstance.Table<BooksTableModel>()
                    .Where(x => x.ItemSource == itemSource)
                    .ToList();
            }
        }

        /// <summary>
        /// Добавление записи в индекс
        /// </summary>
        /// <param name="item">Экземпляр добавляемоего элемента</param>
        public void Add(BooksTableModel item)
        {
            this.AddRange(new List<BooksTableModel>() { item });
        }

        /// <summary>
        /// Добавление набора записей в индекс
        /// </summary>
        /// <param name="items">Коллекция добавляемых элементов в виде экземпляров BooksTableModel</param>
        public void AddRange(List<BooksTableModel> items)
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    this.ConnectionInstance.BeginTransaction();
                    this.ConnectionInstance.InsertAllWithChildren(items);
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Удаление записи
        /// </summary>
        /// <param name="id">Идентификатор удаляемого элемента</param>
        public void RemoveById(int id)
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    var removableItem = this.ConnectionInstance.FindWithChildren<BooksTableModel>(id);
                    if (removableItem == null) { return; }
                    this.ConnectionInstance.BeginTransaction();
                    this.ConnectionInstance.Delete(removableItem, true);
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Удаление записи(-ей) в таблице индекса
        /// </summary>
        public void RemoveAll()
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    this.ConnectionInstance.BeginTransaction();
                    this.ConnectionInstance.DeleteAll<BooksAdditionDataTable>();
                    this.ConnectionInstance.DeleteAll<BooksTableModel>();
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Удаление набора значений
        /// </summary>
        /// <param name="items">Список элементов для удаления</param>
        public void RemoveRange(List<BooksTableModel> items)
        {
            lock (this.ConnectionInstance)
            {
                try
                {
                    this.ConnectionInstance.BeginTransaction();
                    foreach(var item in items)
                    {
                        this.ConnectionInstance.Delete(item, true);
                    }
                    this.ConnectionInstance.Commit();
                }
                catch (Exception exception)
                {
                    this.ConnectionInstance.Rollback();
                    throw exception;
                }
            }
        }

        public void Dispose()
        {
            this.ConnectionInstance?.Dispose();
        }
    }
}
