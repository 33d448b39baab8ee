using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Configuration;
using IxveTec.Mappers.Common;
using IxveTec.Models.Data;
using IxveTec.Models.Data.Queries;
using IxveTec.Models.Database;
using IxveTec.Models.Database.BookList;
using IxveTec.Providers;

namespace IxveTec.Repositories.Impl
{
    /// <summary>
    /// Реализация репозитория списка книг
    /// </summary>
    internal class BookListRepositoryImpl : IBookListRepository
    {
        /// <summary>
        /// Экземпляр AppConfiguration
        /// </summary>
        private IAppConfiguration AppConfig;

        /// <summary>
        /// Экземпляра Storage провайдера
        /// </summary>
        private IFileSystemStorage FileStorage;

        /// <summary>
        /// Экземпляр репозитория книжного индекса
        /// </summary>
        private IBookIndexRepository BookIndexRepo;

        /// <summary>
        /// Экземпляр репозитории briefcase репозитория
        /// </summary>
        private IBriefcaseRepository BriefcaseRepo;

        /// <summary>
        /// Метод возвращает признак: соответствует ли значение поля фильтру запроса
        /// </summary>
        /// <param name="fieldValue">Значение поля, которое необходимо проверить</param>
        /// <param name="queryText">Значение фильтра запроса</param>
        /// <returns>true - соответствует, false - не соответствует</returns>
        private bool IsFieldMatchQuery(string fieldValue, string queryText)
        {
            return (fieldValue ?? "")
                .ToLower()
                .Contains((queryText ?? "").ToLower());
        }

        /// <summary>
        /// Метод возвращает признак: соответствует ли хотя бы одно поле моедли условиям запроса
        /// </summary>
        /// <param name="item">Элемент для проверки</param>
        /// <param name="queryText">Строка запроса</param>
        /// <returns>true - соответствует хотя бы одно; false - нет совпадений</returns>
        private bool IsAnyFieldMatchQuery(CousesListItemModel item, string queryText)
        {
            var nameMatch = this.IsFieldMatchQuery(item.Name, queryText);
            var authorMatch = this.IsFieldMatchQuery(item.Author, queryText);
            var descriptionMatch = this.IsFieldMatchQuery(item.Description, queryText);
            return nameMatch || authorMatch || descriptionMatch;
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="appConfig">Экземпляр AppConfiguration</param>
        /// <param name="fileStorage">Экземпляр провайдера файлового хранилища</param>
        /// <param name="bookIndex">Экземпляр репозитория записей индекса</param>
        /// <param name="briefcaseRepository">Экземпляр репозитория избранного</param>
        public BookListRepositoryImpl(IAppConfiguration appConfig, IFileSystemStorage fileStorage, IBookIndexRepository bookIndex, IBriefcaseRepository briefcaseRepository)
        {
            this.AppConfig = appConfig;
            this.FileStorage = fileStorage;
            this.BookIndexRepo = bookIndex;
            this.BriefcaseRepo = briefcaseRepository;
        }

        /// <summary>
        /// Метод возвращает список всех книг
        /// </summary>
        /// <returns>Коллекция объектов</returns>
        public List<CousesListItemModel> GetAll()
        {
            //Получение обложек книг
            var bookCovers = this.FileStorage.GetSectionItems(FileSystemCacheSection.bookCovers, "");
            //Получение избранного
            var booksInBriefcase = this.BriefcaseRepo.GetAll().Select(x => x.CourseId).ToList();

            //Получение списка книг по источнику данных fileSystem
            List<BooksTableModel> fileStorageItems =
                this.BookIndexRepo.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.fileSystem)
                    .Distinct(new BookIndexRepoComparer())
                    .OrderBy(x => x.Title)
                    .ToList();
            //Получение списка книг по источнику данных web service
            List<BooksTableModel> webServiceItems =
                this.BookIndexRepo.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.webService)
                    .OrderBy(x => x.Title)
                    .ToList()
                    .Where(
                        wsi => !fileStorageItems.Exists(
                            fsi => fsi.CourseId == wsi.CourseId
                          )
                    ).ToList();

            var resultItems = fileStorageItems.Union(webServiceItems)
                .Select(x =>
                    CousesListItemModelMapper.Map(
                        x,
                        (x.ItemSource == BookIndexRepositoryItemSourceEnum.fileSystem)
                    )
                ).ToList();

            resultItems.ForEach(
                resultItem =>
                {
                    resultItem.IsInFavorites = booksInBriefcase.Contains(resultItem.CourseId);
                    resultItem.CoverFilePath = bookCovers.Where(
                        x => x.Name.Equals(
                                String.Format(this.AppConfig.AppBookCoversFilenameTemplate, resultItem.CourseId)
                            )
                        ).Select(x => x.FullName).FirstOrDefault();
                }
            );

            return resultItems;
        }

        /// <summary>
        /// Метод поиска в списке книг по переданному запросу
        /// </summary>
        /// <param name="query">Экземпляр объекта запроса</param>
        /// <returns>Коллекция объектов CousesListItemModel, найденных по запросу</returns>
        public List<CousesListItemModel> Find(BookListSearchQuery query)
        {
            var books = this.GetAll();

            if(query != null)
            {
                var filters = query.Build();

                books = books.Where(
                    item =>
                    {
                        var result = true;
                        foreach(var filter in filters)                        
                        {
                            //для фильтров в коллекции фильтр работает по логилке ИЛИ
                            //для коллекции фильтров - И
                            var filterResult = false; 
                            foreach(var conditionItem in filter.Conditions)
                            {
                                filterResult = filterResult || this.IsAnyFieldMatchQuery(item, conditionItem);
                            }
                            result = result && filterResult;
                        }
                        return result;
                    }
                ).ToList();
            }

            return books;
        }

        private class BookIndexRepoComparer : IEqualityComparer<BooksTableModel>
        {
            public bool Equals(BooksTableModel x, BooksTableModel y)
            {
                return x.CourseId == y.CourseId;
            }

            public int GetHashCode(BooksTableModel obj)
            {
                return (obj.CourseId ?? "").GetHashCode();
            }
        }
    }
}
