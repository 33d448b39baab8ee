using IxveTec.Models.Database.BookList;
using System;
using System.Collections.Generic;

namespace IxveTec.Repositories
{

    public enum BookIndexRepositoryItemSourceEnum
    {
        /// <summary>
        /// Запись загружается из веб-сервиса
        /// </summary>
        webService,
        /// <summary>
        /// Запись индексируется из хранилища файлов
        /// </summary>
        fileSystem
    }

    public interface IBookIndexRepository : IDisposable
    {
        List<BooksTableModel> GetAll();
        BooksTableModel FindById(int id);
        List<BooksTableModel> GetAllByItemSource(BookIndexRepositoryItemSourceEnum itemSource);

        /// <summary>
        /// Добавляет запись в базу данных или обновляет существующую запись
        /// </summary>
        /// <param name="item"></param>
        void Add(BooksTableModel item);
        void AddRange(List<BooksTableModel> items);
        /// <summary>
        /// Удаляет элемент по <see cref="BooksTableModel.EntryId"/>
        /// </summary>
        /// <param name="id"></param>
        void RemoveById(int id);
        void RemoveAll();
        void RemoveRange(List<BooksTableModel> items);
    }
}
