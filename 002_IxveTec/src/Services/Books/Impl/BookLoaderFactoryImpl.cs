/*
 * Opens a course's book archive and builds the matching book model. It reads the configuration
 * file from the archive and picks the V3 model when the format version is 3.0; otherwise it picks
 * the V2 model, which also needs the archive's OPF content file and item list. Missing ids or
 * files raise BookNotFoundException, and empty or incomplete content raises BookFormatException.
 * The archive is closed before Load returns.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using IxveTec.Configuration;
using IxveTec.Models.Data.Books;
using IxveTec.Exceptions.Content;
using IxveTec.Exceptions;
using IxveTec.Services.Compression;
using IxveTec.Repositories;

namespace IxveTec.Services.Books.Impl
{
    public class BookLoaderFactoryImpl : IBookLoaderFactory
    {
        private IAppConfiguration AppConfig;
        private ICompressionFactory CompressionFactory;
        private IBookFileRepository BookFileRepository;

        public BookLoaderFactoryImpl(IAppConfiguration appConfig, ICompressionFactory compressionFactory, IBookFileRepository bookFileRepository)
        {
            AppConfig = appConfig;
            CompressionFactory = compressionFactory;
            BookFileRepository = bookFileRepository;
        }

        /// <summary>
        /// Returns null when the JSON doesn't parse, when neither formatVersion nor FormatVersion
        /// exists, or when the value isn't a version string; Load then falls back to V2.
        /// </summary>
        private Version GetVersionFromConfig(String configJson)
        {
            try
            {
                dynamic content = JObject.Parse(configJson);

                return Version.Parse((content["formatVersion"] ?? content["FormatVersion"]).ToString());
            }
            catch { return null; }
        }

        private String GetConfigJsonText(Services.Compression.IArchiveReader arch)
        {
            using (var s = arch.OpenItemStream(AppConfig.BookConfigurationFileName))
            using (var r = new StreamReader(s))
                return r.ReadToEnd();
        }

        private BaseBookEntry MakeBookEntityV3(string configJsonText) => new BookEntityV3(configJsonText);
        private BaseBookEntry MakeBookEntityV2(Services.Compression.IArchiveReader arch, string configJsonText)
        {
            String opfText = null;
            var opfEntry = arch.FindItemByKey(BookEntityV2.CONTENT_OPF);

            // V2 books can't be read without the OPF file, so its absence is a format error, as is
            // an empty OPF file below.
            if (opfEntry == null)
                throw new BookFormatException();

            using (var s = arch.OpenItemStream(opfEntry))
            using (var r = new StreamReader(s))
                opfText = r.ReadToEnd();

            if (opfText == null || opfText.Length == 0)
                throw new BookFormatException();

            return new BookEntityV2(configJsonText, opfText, arch.GetItems());
        }

        public BaseBookEntry Load(string courseId)
        {
            if (courseId == null || courseId.Length == 0)
                throw new BookNotFoundException();

            var bookFile = BookFileRepository.FindById(courseId);

            if (bookFile == null)
                throw new BookNotFoundException();

            using (var arch = CompressionFactory.OpenArchive(bookFile, AppConfig.BookContentPassword))
            {
                var configJsonText = GetConfigJsonText(arch);

                if (configJsonText == null || configJsonText.Length == 0)
                    throw new BookFormatException();

                // Version equality compares every component, so "3.0" picks V3, while "3.0.0",
                // "3.1" or a null result take the V2 path.
                if (GetVersionFromConfig(configJsonText) == new Version(3, 0))
                    return MakeBookEntityV3(configJsonText);

                return MakeBookEntityV2(arch, configJsonText);
            }
        }
    }
}
