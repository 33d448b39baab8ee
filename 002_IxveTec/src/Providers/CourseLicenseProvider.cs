/*
 * Decides whether a course may be opened. The checks run in order: an unlimited license in the
 * stored book config, then any valid activation saved locally, then a cloud license check for this
 * device. If the cloud gives no answer, courses outside a fixed list get an offline trial. Its
 * start is saved as a local activation, so later runs judge expiry from that record.
 * ValidateCourceActivation wraps the check and turns a negative result into an exception that
 * carries a store URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxveTec.Configuration;
using IxveTec.Exceptions;
using IxveTec.Exceptions.Web;
using IxveTec.Models.Data;
using IxveTec.Models.Database.BookList;
using IxveTec.Models.Web;
using IxveTec.Providers.Database;
using IxveTec.Repositories;
using IxveTec.Web;

namespace IxveTec.Providers
{
    public class CourseLicenseProvider : ICourseLicenseProvider
    {
        /// <summary>
        /// Stored as the ActivationPeriod of an offline trial activation.
        /// </summary>
        public const int BOOK_TRIAL_PERIOD_DAYS = 14;

        private IAppDatabase DatabaseProvider;
        private IWebApi NormeviaWebServiceProvider;
        private IBookStorage BookStorage;
        private IAppConfiguration AppConfiguration;
        private IBookIndexRepository IndexRepo;

        /// <summary>
        /// Course ids that get no offline trial. If the cloud check returns nothing for them, they
        /// count as inactive.
        /// </summary>
        private List<string> CoursesWithoutTestingPeriod = new List<string> { "251", "252", "253", "254", "255", "256", "257", "258", "259", "260", "263", "264", "265", "266", "267",
        "271", "272", "294", "295", "296", "297", "298", "299", "300", "301", "302", "303", "304", "305", "306", "273", "274", "275", "276", "277", "278", "279", "280", "281", "282", "283",
        "285", "286", "287", "288", "289", "290", "291", "292", "293", "318", "319", "320", "518", "347", "343", "334", "341", "348", "484", "485", "335", "344", "552", "553", "554", "555",
    "556", "557", "558"};


        public CourseLicenseProvider(IAppConfiguration appConfiguration, IAppDatabase databaseProvider, IWebApi normeviaWebServiceProvider, IBookStorage bookStorage, IBookIndexRepository indexRepo)
        {
            this.AppConfiguration = appConfiguration;
            this.DatabaseProvider = databaseProvider;
            this.NormeviaWebServiceProvider = normeviaWebServiceProvider;
            this.BookStorage = bookStorage;
            this.IndexRepo = indexRepo;
        }

        /// <summary>
        /// Check if course is activated or not
        /// </summary>
        /// <returns><c>true</c>, if book license is validated, <c>false</c> otherwise.</returns>
        /// <exception cref="BasicWebException"></exception>
        public bool IsCourseHasValidActivation(string courseId)
        {
            // Rejects a null or empty id before any storage, database or network lookup.
            if (courseId == null || courseId.Length == 0)
            {
                throw new BookNotFoundException();
            }

            BookStorageItem book = BookStorage.FindItemByCourseId(courseId);
            // An unlimited license returns at once, with no database or network access.
            if (book != null && book.Config != null && book.Config.License != null && book.Config.License.IsUnlimitedLicense)
            {
                return true;
            }

            // Every saved activation for this course. The sequence is counted twice: once for
            // valid entries and later for any entry at all.
            var courseActivations = DatabaseProvider.GetDataFromCollection<DeviceActivatedCourseItem>().Where(x => x.Data.CourseId == courseId);

            // A single entry that passes IsValid is enough.
            if (courseActivations.Where(x => x.Data.IsValid()).Count() > 0)
            {
                return true;
            }

            // checking activation in cloud 
            CheckCourseActivationResponse webResp = null;

            // A BasicWebException is rethrown wrapped, so the caller sees it. Any other exception
            // is treated as "no answer" and leads to the offline trial path.
            try
            {
                webResp = NormeviaWebServiceProvider.CheckLicense(courseId, AppConfiguration.DeviceId);
            }
            catch (BasicWebException exc)
            {
                throw new BasicWebException(exc);
            }
            catch (Exception)
            {
                webResp = null;
            }

            if (webResp == null)
            {
                if (CoursesWithoutTestingPeriod.Exists(x => x == courseId))
                {
                    return false;
                }
                else
                {
                    // An entry exists but none passed IsValid above, so the course was activated
                    // or trialled before. No second trial is granted.
                    if (courseActivations.Count() > 0)
                    {
                        //License is expired. 
                        return false;
                    }

                    // saving activation to validate trial license on next run.
                    DatabaseProvider.StoreDataToCollection(new DeviceActivatedCourseItem()
                    {
                        ActivatedOn = DateTime.Now,
                        ActivationPeriod = CourseLicenseProvider.BOOK_TRIAL_PERIOD_DAYS,
                        CourseId = courseId,
                        Type = DeviceActivatedCourseItemTypes.tempActivation
                    });
                    // First use with no cloud answer: the trial starts now for
                    // BOOK_TRIAL_PERIOD_DAYS and access is allowed at once.
                    return true;
                }

            }

            // Turns the cloud answer into the same local record shape the check above reads, so
            // the answer can be cached.
            DeviceActivatedCourseItem savedActivation = new DeviceActivatedCourseItem()
            {
                ActivatedOn = webResp.ActivatedOn,
                ActivationPeriod = webResp.ActivationPeriod,
                CourseId = courseId,
                Type = DeviceActivatedCourseItemTypes.tempActivation
            };

            bool isActive = savedActivation.IsValid();

            // Only valid activations are saved. An invalid answer is not stored, so the next call
            // asks the cloud again.
            if (isActive)
            {
                DatabaseProvider.StoreDataToCollection(savedActivation);
            }

            return isActive;
        }

        /// <summary>
        /// Check courses license and raise BookLicenseExpiredException if course is locked
        /// </summary>
        /// <param name="courseId">Course identifier.</param>
        public void ValidateCourceActivation(string courseId)
        {
            // Looks up the store URL before checking the license. It takes the first
            // web-service-sourced index entry for this course, and if none is found, the default
            // store URL is used.
            BooksTableModel existingModel = IndexRepo.GetAllByItemSource(BookIndexRepositoryItemSourceEnum.webService).Where(x => x.CourseId == courseId).FirstOrDefault();

            // Any exception from the activation check, such as BookNotFoundException or
            // BasicWebException, propagates unchanged.
            if (!IsCourseHasValidActivation(courseId))
            {
                throw new BookLicenseExpiredException(existingModel?.BookStoreUrl ?? AppConfiguration.BookStoreDefaultUrl);
            }
        }

    }
}
