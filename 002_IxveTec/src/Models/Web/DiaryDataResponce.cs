/*
 * JSON shapes for diary data, read with Newtonsoft.Json. The response holds a list of lesson
 * arrays, each lesson holds course, discipline, mark, comment and an array of tasks, and each task
 * holds test id, names, grade and two links. Every field, marks and grades included, is a string.
 */
namespace IxveTec.Models.Web
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class DiaryDataResponce
    {
        [JsonProperty("data")]
        public List<DiaryLessonItem[]> Data { get; set; }
    }

    public class DiaryLessonItem
    {
        [JsonProperty("courseid")]
        public string CourseId { get; set; }

        [JsonProperty("disciplinename")]
        public string DisciplineName { get; set; }

        [JsonProperty("mark")]
        public string Mark { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Tasks of this lesson; null when the JSON has no doms key.
        /// </summary>
        [JsonProperty("doms")]
        public DiaryTaskItem[] Doms { get; set; }
    }

    public class DiaryTaskItem
    {
        [JsonProperty("testid")]
        public string TestId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("quizname")]
        public string QuizName { get; set; }

        [JsonProperty("grade")]
        public string Grade { get; set; }

        [JsonProperty("fileurl")]
        public string FileUrl { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
