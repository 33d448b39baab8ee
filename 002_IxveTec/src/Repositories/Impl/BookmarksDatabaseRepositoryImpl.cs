using System.Collections.Generic;
using System.Linq;
using IxveTec.Database;
using IxveTec.Models.Data.Bookmarks;
using IxveTec.Models.Database.Reader;

namespace IxveTec.Repositories.Impl
{
    /// <summary>
    /// Реализация работы с таблицей закладок, найденых в книгах
    /// </summary>
    public class BookmarksDatabaseRepositoryImpl : IBookmarksRepository
    {
        /// <summary>
        /// Экземпляр провайдера базы данных
        /// </summary>
        private IAppDatabaseProvider DatabaseProvider;

        /// <summary>
        /// Метод приводит экземпляр элемента базы данных к виду экземлпяр элемента модели
        /// </summary>
        /// <param name="item">Экземпляр элемента базы данных</param>
        /// <returns>Экземпляр элемента модели</returns>
        private ReaderBookmarkEntity MapDbItemToEntity(ReaderBookmarksTable item)
        {
            return new ReaderBookmarkEntity {
                BookAuthor = item.BookAuthor,
                BookName = item.BookName,
                CommentText = item.CommentText,
                CourseId = item.CourseId,
                CreatedOn = item.CreatedOn,
                Id = item.Id,
                PagePath = item.PagePath,
                PageTitle = item.PageTitle,
                SpineIndex = item.SpineIndex,
                Type = item.Type,
                UserId = item.UserId,
                VerticalScroll = item.VerticalScroll
            };
        }

        /// <summary>
        /// Метод приводит экземпляр модели данных к экземпляру элемента базы данных
        /// </summary>
        /// <param name="item">Экземпляр элемента модели</param>
        /// <returns>Экземпляр элемента базы данных</returns>
        private ReaderBookmarksTable MapEntityToDbItem(ReaderBookmarkEntity item)
        {
            return new ReaderBookmarksTable
            {
                BookAuthor = item.BookAuthor,
                BookName = item.BookName,
                CommentText = item.CommentText,
                CourseId = item.CourseId,
                CreatedOn = item.CreatedOn,
                Id = item.Id,
                PagePath = item.PagePath,
                PageTitle = item.PageTitle,
                SpineIndex = item.SpineIndex,
                Type = item.Type,
                UserId = item.UserId,
                VerticalScroll = item.VerticalScroll
            };
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="appDatabaseProvider">Провайдер базы данных</param>
        public BookmarksDatabaseRepositoryImpl(IAppDatabaseProvider appDatabaseProvider)
        {
            this.DatabaseProvider = appDatabaseProvider;
        }

        /// <summary>
        /// Метод вохвращает записи закладок
        /// </summary>
        /// <returns>Список элементов modelsData типа BookmarkEntity</returns>
        public List<ReaderBookmarkEntity> GetAll()
        {
            var connection = this.DatabaseProvider.GetConnectionInstance();
            lock(connection)
            {
                return connection.Table<ReaderBookmarksTable>().ToList()
                    .Select(x => this.MapDbItemToEntity(x)).ToList();
            }
        }

        /// <summary>
        /// Метод вохвращает записи закладок по идентификатору книги
        /// </summary>
        /// <param name="courseId">Идентификатор книги</param>
        /// <returns>Список элементов modelsData типа BookmarkEntity</returns>
        public List<ReaderBookmarkEntity> FindByCourseId(string courseId)
        {
            var connection = this.DatabaseProvider.GetConnectionInstance();
            lock (connection)
            {
                return connection.Table<ReaderBookmarksTable>().Where(x => x.CourseId == courseId).ToList()
                    .Select(x => this.MapDbItemToEntity(x)).ToList();
            }
        }

        /// <summary>
        /// Метод добавления записи закладки
        /// </summary>
        /// <param name="item">Экземпляр добавляемого элемента</param>
        public void Add(ReaderBookmarkEntity item)
        {
            var connection = this.DatabaseProvider.GetConnectionInstance();
            lock(connection)
            {
                try {
                    connection.BeginTransaction();
                    connection.Insert(
                        this.MapEntityToDbItem(item)
                    );
                    connection.Commit();
                } catch (System.Exception e) {
                    connection.Rollback();
                    throw e;
                }
            }            
        }

        /// <summary>
        /// Метод удаления записи закладки
        /// </summary>
        /// <param name="id">Идентификатор элемента, который необходимо удалить</param>
        public void RemoveById(int id)
        {
            var connection = this.DatabaseProvider.GetConnectionInstance();
            lock (connection)
            {
                try
                {
                    connection.BeginTransaction();
                    connection.Delete<ReaderBookmarksTable>(id);
                    connection.Commit();
                }
                catch (System.Exception e)
                {
                    connection.Rollback();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Метод удаления записи(-ей) закладки
        /// </summary>
        public void RemoveAll()
        {
            var connection = this.DatabaseProvider.GetConnectionInstance();
            lock (connection)
            {
                try
                {
                    connection.BeginTransaction();
                    connection.DeleteAll<ReaderBookmarksTable>();
                    connection.Commit();
                }
                catch (System.Exception e)
                {
                    connection.Rollback();
                    throw e;
                }
            }
        }
    }
}
