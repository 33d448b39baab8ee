/*
 * Returns course list items, either all of them or those matching a BookListSearchQuery.
 */
using IxveTec.Models.Data;
using IxveTec.Models.Data.Queries;
using System.Collections.Generic;

namespace IxveTec.Repositories
{
    public interface IBookListRepository
    {
        List<CousesListItemModel> GetAll();
        List<CousesListItemModel> Find(BookListSearchQuery query);
    }
}
