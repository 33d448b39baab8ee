/*
 * Index of cached content, held as CacheIndexTableModel rows. It supports single and bulk add and
 * remove, lookup by int id, and clearing everything. It extends IDisposable, so holders should
 * dispose it when done.
 */
using IxveTec.Models.Database.Cache;
using System;
using System.Collections.Generic;

namespace IxveTec.Repositories
{
    public interface IContentCacheIndexRepository : IDisposable
    {
        List<CacheIndexTableModel> GetAll();
        CacheIndexTableModel FindById(int id);
        void Add(CacheIndexTableModel item);
        void AddRange(List<CacheIndexTableModel> items);
        /// <summary>
        /// Удаляет элемент по <see cref="CacheIndexTableModel.EntryId"/>
        /// </summary>
        /// <param name="id"></param>
        void RemoveById(int id);
        void RemoveRange(List<CacheIndexTableModel> items);
        void RemoveAll();
    }
}
