using System.Collections.Generic;
using IxveTec.Models.Data.Queries;
using IxveTec.Models.Presenters.BookList;
using IxveTec.Resources;

namespace IxveTec.Mappers.Queries
{
    public static class UIBookListFilterExtension
    {
        /// <summary>
        /// Маппинг объекта UIBookListFilter в коллекцию критериев поиска
        /// </summary>
        public static List<BookListSearchFilterItem> MapToFilterList(this UIBookListFilter @this)
        {
            var collection = new List<BookListSearchFilterItem>();
            if (@this != null)
            {
                switch (@this.EducationLevelIndex)
                {
                    // Начальное общее образование "Начальная школа" в списке с индексом "1"
                    case 1:
                        collection.Add(new BookListSearchFilterItem(new List<string> { 
                            BookListString.ClassList[1],
                            BookListString.ClassList[2],
                            BookListString.ClassList[3],
                            BookListString.ClassList[4],
                            BookListString.ClassList[5],
                        }));
                        break;

                    // Основное общее образование "Основная школа" в списке с индексом "2"
                    case 2:
                        collection.Add(new BookListSearchFilterItem(new List<string> {
                            BookListString.ClassList[6],
                            BookListString.ClassList[7],
                            BookListString.ClassList[8],
                            BookListString.ClassList[9],
                        }));
                        break;

                    // Среднее общее образование "Старшая школа" в списке с индексом "3"
                    case 3:
                        collection.Add(new BookListSearchFilterItem(new List<string> {
                            BookListString.ClassList[10],
                            BookListString.ClassList[11],
                            BookListString.ClassList[12],
                            BookListString.ClassList[13],
                            BookListString.ClassList[14],
                        }));
                        break;

                    // Специальное (коррекционное) образование в списке с индексом "4"
                    case 4:
                        collection.Add(new BookListSearchFilterItem(new List<string> {
                            BookListString.ClassList[15],
                            BookListString.ClassList[16],
                        }));
                        break;
                }

                // В зависимости от категории предмета фильтруем по названиям предметов
                if (@this.SubjectIndex > 0)
                {
                    collection.Add(new BookListSearchFilterItem(BookListString.SubjectList[@this.SubjectIndex]));
                }

                // Если пользователь, выбрал конкретный класс обучения, применяем фильрацию по нему
                if (@this.ClassIndex > 0)
                {
                    collection.Add(new BookListSearchFilterItem(BookListString.ClassList[@this.ClassIndex]));
                }

                // Если пользователь, выбрал конкретный вид издания, применяем фильрацию по нему
                if (@this.TypeOfPublicationIndex > 0)
                {
                    collection.Add(new BookListSearchFilterItem(BookListString.TypeOfPublicationList[@this.TypeOfPublicationIndex]));
                }

                if (@this.IsInFederalList)
                {
                    collection.Add(new BookListSearchFilterItem(BookListString.FederalListCondition));
                }
            }

            return collection;
        }
    }
}
