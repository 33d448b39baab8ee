/*
 * Holds the Russian interface texts as static read-only strings grouped by screen, plus the option
 * lists for the catalogue filters. Many screen texts reuse the shared Common values instead of
 * repeating them, and several strings are format templates filled in by the caller.
 */
using System.Collections.Generic;

namespace IxveTec.Resources
{
    /// <summary>
    /// Static readonly fields are initialised in the order written, so a field built from another
    /// must come after it; placed above it, it would receive null.
    /// </summary>
    public static class Strings
    {
        /* Common */

        public static readonly string CommonError = "Ошибка";
        /// <summary>
        /// Button and dialog texts shared across screens: OK, yes, no and cancel.
        /// </summary>
        public static readonly string CommonOkay = "Ок";
        public static readonly string CommonYes = "Да";
        public static readonly string CommonNo = "Нет";
        public static readonly string CommonCancel = "Отмена";
        /// <summary>
        /// Field labels that the registration and profile screens below refer to.
        /// </summary>
        public static readonly string CommonLogin = "Логин";
        public static readonly string CommonCustomerId = "Идентификатор пользователя";
        public static readonly string CommonEmail = "E-mail";
        public static readonly string CommonName = "Имя";
        public static readonly string CommonSurname = "Фамилия";
        public static readonly string CommonPatronymic = "Отчество";
        public static readonly string CommonSchool = "Школа";
        public static readonly string CommonSchoolClass = "Класс";
        public static readonly string CommonPassword = "Пароль";
        public static readonly string CommonBookmark = "Закладка";
        public static readonly string CommonSearch = "Поиск";
        public static readonly string CommonApply = "Применить";
        public static readonly string CommonReset = "Сбросить";
        /// <summary>
        /// Hint text shown in an empty search box.
        /// </summary>
        public static readonly string CommonSearchPlaceholder = "Введите текст поиска";
        public static readonly string CommonNotification = "Уведомление";

        /// <summary>
        /// Generic message for a request that could not be processed.
        /// </summary>
        public static readonly string CommonErrorUnableToProcess = "Невозможно обработать запрос";

        /* Страница авторизации */

        public static readonly string LoginPagePasswordRestoreExternalUrl = "http://reader-app.example/password/recovery";
        /// <summary>
        /// Title of the login screen.
        /// </summary>
        public static readonly string LoginPageTitle = "Авторизация";

        /* Страница регистрации */

        public static readonly string RegisterPageTitle = "Регистрация";
        /// <summary>
        /// Shown when the customer id cannot be obtained during registration.
        /// </summary>
        public static readonly string RegisterPageReceivingCustomerIdError = "Невозможно получить идентификатор клиента";
        public static readonly string RegisterPageCustomerId = Strings.CommonCustomerId;
        /// <summary>
        /// Format template: with id 1234 it yields the shared customer id label followed by ":
        /// 1234".
        /// </summary>
        public static readonly string RegisterPageCustomerIdLabelTemplate = RegisterPageCustomerId + ": {0}";
        public static readonly string RegisterPageUserLogin = "Логин пользователя";
        public static readonly string RegisterPageUserEmail = Strings.CommonEmail;
        public static readonly string RegisterPageUserName = Strings.CommonName;
        public static readonly string RegisterPageSurname = Strings.CommonSurname;
        public static readonly string RegisterPagePatronymic = Strings.CommonPatronymic;
        public static readonly string RegisterPagePassword = Strings.CommonPassword;
        /// <summary>
        /// {0} takes a field label, e.g. filled with RegisterPagePassword it says the password
        /// field cannot be empty.
        /// </summary>
        public static readonly string RegisterPageErrorFieldCantBeEmptyTemplate = "Поле \"{0}\" не может быть пустым";
        /// <summary>
        /// Shown when the password and its confirmation differ.
        /// </summary>
        public static readonly string RegisterPageErrorDifferentPasswords = "Пароли должны совпадать";

        /* Reader page */
        public static readonly string ReaderDialogAddBookmark = "Комментарий к закладке";
        /// <summary>
        /// Confirmation question asked before a bookmark is removed.
        /// </summary>
        public static readonly string ReaderDialogRemoveBookmark = "Удалить закладку?";
        /// <summary>
        /// Dialog title and input hint for jumping to a printed page number.
        /// </summary>
        public static readonly string ReaderNavigateToPrintedPage = "Переход на печатную страницу";
        public static readonly string ReaderNavigateToPrintedPagePlaceholder = "Номер страницы";
        /// <summary>
        /// Licence error title, the message that the trial period for this edition has expired, and
        /// the button text for buying it.
        /// </summary>
        public static readonly string ReaderBookLicenseErrorTitle = "Ошибка лицензии";
        public static readonly string ReaderBookLicenseErrorDescription = "Пробный период для данного издания истёк";
        public static readonly string ReaderBookLicenseErrorNavigateToStore = "Купить";

        /* Страница "Профиль" */

        public static readonly string UserProfilePageTitle = "Профиль";
        /// <summary>
        /// Profile labels point at the Common values, so changing a Common text changes the
        /// registration and profile screens together.
        /// </summary>
        public static readonly string UserProfileLogin = CommonLogin;
        public static readonly string UserProfileCustomerId = CommonCustomerId;
        public static readonly string UserProfileEmail = CommonEmail;
        public static readonly string UserProfileName = CommonName;
        public static readonly string UserProfileSurname = CommonSurname;
        public static readonly string UserProfilePatronymic = CommonPatronymic;
        public static readonly string UserProfileSchool = CommonSchool;
        public static readonly string UserProfileSchoolClass = CommonSchoolClass;
        /// <summary>
        /// Shown when the user's data cannot be loaded.
        /// </summary>
        public static readonly string UserProfileReceiveError = "Невозможно получить данные пользователя";

        /* Страница списка книг */

        public static readonly string BookListRemoveAskDialogMessage = "Удалить выбранную книгу?";

        /* Страница списка книг */

        public static readonly string BookshelfPageTitle = "Книжная полка";
        /// <summary>
        /// Titles of the bookshelf and briefcase book lists.
        /// </summary>
        public static readonly string BriefcasePageTitle = "Портфель";

        /// <summary>
        /// Result messages after copying the selected books, for success and for failure.
        /// </summary>
        public static readonly string BookListBookCopySuccessMessage = "Выбранные книги успешно добавлены";
        public static readonly string BookListBookCopyErrorMessage = "Невозможно добавить выбранные книги";

        /* Страница "Закладки" */

        public static readonly string BookmarksPageTitle = "Закладки";

        /* Страница "Дневник" */

        public static readonly string DiaryPageTitle = "Дневник";

        /* Список действий меню программы */

        public static readonly string MenuActionAddBookmark = "Добавить закладку";
        /// <summary>
        /// Reader menu actions: full screen, go to the start, go to the table of contents, go to a
        /// printed page.
        /// </summary>
        public static readonly string MenuActionFullScreen = "На весь экран";
        public static readonly string MenuActionNavigateToHome = "В начало";
        public static readonly string MenuActionNavigateToTOC = "В Содержание";
        public static readonly string MenuActionNavigateToPageMarker = "Перейти на печатную страницу";

        /// <summary>
        /// Menu actions that show the books in the briefcase and remove books.
        /// </summary>
        public static readonly string MenuActionFavoriteBooks = "Книги в портфеле";
        public static readonly string MenuActionRemoveBooks = "Удаление книг";

        /* Страница активации кодов */

        public static readonly string CodeActivationPageTitle = "Активация кодов";
        /// <summary>
        /// Result messages for code activation, for success and for failure.
        /// </summary>
        public static readonly string CodeActivationPageSuccessMessage = "Код успешно активирован";
        public static readonly string CodeActivationPageFailMessage = "Не удается активировать указанный код";

        /* Страница "О программе" */

        public static readonly string AboutNormeviaPageTitle = "О программе";

        /* Страница "Bug Report" */
        public static readonly string BugReportPageTitle = "Bug Report";


        /* Другое */

        public static readonly string DialogSelectDateRangeTitle = "Выберите период";


        /* Book downloader Status Notification */
        public static readonly string BookDownloaderNotificationProgressTemplate = "Скачано: {0:P1} - {1} из {2}";
        /// <summary>
        /// Shown when a download starts; in the progress template above, {0:P1} renders a fraction
        /// as a percentage with one decimal, e.g. 0.456 as about 45.6 percent in the form set by
        /// the current culture, and {1} and {2} take the done and total amounts.
        /// </summary>
        public static readonly string BookDownloaderNotificationInitial = "Загрузка запущена...";
    }

    /// <summary>
    /// Filter titles and option lists for the book catalogue screen.
    /// </summary>
    public static class BookListString
    {
        /// <summary>
        /// First item of every list below, meaning no choice made; real options therefore start at
        /// index 1.
        /// </summary>
        public static readonly string DefaultListVariant = "Не выбран";

        /* Фильтры */

        public static readonly string EducationLevelTitle = "Уровень образования";

        /// <summary>
        /// Titles of the publication type, subject and class filters.
        /// </summary>
        public static readonly string TypeOfPublicationTitle = "Вид издания";

        public static readonly string SubjectTitle = "Предмет";

        public static readonly string ClassTitle = "Класс";

        /// <summary>
        /// Title of the filter on presence in the current federal list, and the short label used
        /// for that condition.
        /// </summary>
        public static readonly string FederalListTitle = "Присутствие в актуальном Федеральном перечне";
        public static readonly string FederalListCondition = "ФП";

        /// <summary>
        /// Must stay below DefaultListVariant, or index 0 would be null; readonly fixes only the
        /// list reference, so a change to the items is seen by every user of the field.
        /// </summary>
        public static readonly List<string> EducationLevelList = new List<string>() {
            DefaultListVariant,

            "Дошкольное образование",
            "Начальное общее образование",
            "Основное общее образование",
            "Полное среднее образование"
        };

        /// <summary>
        /// Publication kinds, from textbook forms to workbooks and teacher guides, after the
        /// default item.
        /// </summary>
        public static readonly List<string> TypeOfPublicationList = new List<string>() {
            DefaultListVariant,

            "Электронная форма учебника",
            "Электронная форма учебного пособия",
            "Мультимедийное наглядное пособие",
            "Интерактивный тренажёр",
            "Видеолекция",
            "Рабочая тетрадь",
            "Методическое пособие",
        };

        /// <summary>
        /// School subjects in alphabetical order after the default item.
        /// </summary>
        public static readonly List<string> SubjectList = new List<string>() {
            DefaultListVariant,

            "Алгебра",
            "Биология",
            "Всеобщая история",
            "Волонтёрство",
            "География",
            "Геометрия",
            "Естествознание",
            "Изобразительное искусство",
            "Иностранный язык",
            "Информатика",
            "История",
            "История России",
            "Краеведение",
            "Литература",
            "Литературное чтение",
            "Математика",
            "Музыка",
            "Начальная военная подготовка",
            "ОБЖ",
            "Обществознание",
            "Окружающий мир",
            "Основы религиозных культур и светской этики",
            "Право",
            "Русский язык",
            "Технология",
            "Физика",
            "Физкультура",
            "Химия",
            "Экология",
            "Экономика",

        };

        /// <summary>
        /// Preschool groups, then grades 1 to 11, then guides for university applicants; e.g. index
        /// 6 holds grade 1, since index 0 is the default item and indexes 1 to 5 are the five
        /// groups.
        /// </summary>
        public static readonly List<string> ClassList = new List<string>()
        {
            DefaultListVariant,

            "Группа раннего возраста",
            "Младшая группа",
            "Средняя группа",
            "Старшая группа",
            "Подготовительная к школе группа",
            "1 класс",
            "2 класс",
            "3 класс",
            "4 класс",
            "5 класс",
            "6 класс",
            "7 класс",
            "8 класс",
            "9 класс",
            "10 класс",
            "11 класс",
            "Пособия для поступающих в вуз",
        };
    }
}
