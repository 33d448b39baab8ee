using System;
using System.Collections.Generic;
using IxveTec.Database;
using IxveTec.Models.Database.AppDatabase;

namespace IxveTec.Repositories.Impl
{
    /// <summary>
    /// Реализация репозитория briefcase
    /// </summary>
    public class BriefcaseDatabaseRepository : IBriefcaseRepository
    {
        /// <summary>
        /// Экземпляр провайдера базы данных
        /// </summary>
        private IAppDatabaseProvider DBProvider;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="appDatabaseProvider">Экземпляр провайдера базы данных</param>
        public BriefcaseDatabaseRepository(IAppDatabaseProvider appDatabaseProvider) 
        {
            this.DBProvider = appDatabaseProvider;
        }

        /// <summary>
        /// Метод получения всех записей из репозитория
        /// </summary>
        /// <returns>Коллекция элементов BriefcaseTable</returns>
        public List<BriefcaseTable> GetAll()
        {
            var connection = this.DBProvider.GetConnectionInstance();
            lock (connection)
            {
                return connection.Table<BriefcaseTable>().ToList();
            }
        }

        /// <summary>
        /// Поиск записи по значению её Id
        /// </summary>
        /// <param name="id">Идентификатор записи</param>
        /// <returns>Найденный элемент модели данных BriefcaseTable или null</returns>
        public BriefcaseTable FindById(int id)
        {
            var connection = this.DBProvider.GetConnectionInstance();
            lock (connection)
            {
                return connection.Table<BriefcaseTable>()
                    .Where(x => x.Id == id)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Метод сохранения записи
        /// </summary>
        /// <param name="item"></param>
        public void Add(BriefcaseTable item)
        {
            this.AddRange(
                new List<BriefcaseTable>() { item }
            );
        }

        /// <summary>
        /// Запись в репозиторий списка записей
        /// </summary>
        /// <param name="list"></param>
        public void AddRange(List<BriefcaseTable> list)
        {
            var connection = this.DBProvider.GetConnectionInstance();
            lock (connection)
            {
                try
                {
                    connection.BeginTransaction();
                    connection.InsertAll(list);
                    connection.Commit();
                }
                catch (Exception exception)
                {
                    connection.Rollback();
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Обновление существующей записи
        /// </summary>
        /// <param name="item">Экземпляр обновляемого элемента</param>
        public void Set(BriefcaseTable item)
        {
            var connection = this.DBProvider.GetConnectionInstance();
            lock (connection)
            {
                connection.Update(item);
            }
        }

        /// <summary>
        /// Удаление записи по значению её Id
        /// </summary>
        /// <param name="id">Идентификатор записи</param>
        public void RemoveById(int id)
        {
            var connection = this.DBProvider.GetConnectionInstance();
            lock (connection)
            {
                try
                {
                    connection.BeginTransaction();
                    connection.Delete<BriefcaseTable>(id);
                    connection.Commit();
                }
                catch (Exception exception)
                {
                    connection.Rollback();
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Метод удаления всех записей из репозитория
        /// </summary>
        public void RemoveAll()
        {
            var connection = this.DBProvider.GetConnectionInstance();
            lock (connection)
            {
                try
                {
                    connection.BeginTransaction();
                    connection.DeleteAll<BriefcaseTable>();
                    connection.Commit();
                }
                catch (Exception exception)
                {
                    connection.Rollback();
                    throw exception;
                }
            }
        }
    }
}
