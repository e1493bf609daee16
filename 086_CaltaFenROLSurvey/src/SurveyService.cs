/*
 * Hands out shared instances of the survey controllers, the HTML converters and two caches. Each
 * is created on the first call of its getter and kept in a static field, so later calls return the
 * same object. The design-time and run-time caches are set up alike and differ only in name.
 */
using CaltaFen.ROL.Survey.Cache;
using CaltaFen.ROL.Survey.Controllers;
using CaltaFen.ROL.Survey.HtmlEditor;

namespace CaltaFen.ROL.Survey
{
    /// <summary>
    /// 问卷服务获取入口
    /// </summary>
    public class SurveyService
    {
        private const string DesignTime = "DesignTime";
        private const string RunTime = "RunTime";
        /// <summary>
        /// These static fields keep their instances for the life of the application domain; nothing
        /// here resets or disposes them.
        /// </summary>
        private static IPublishCtrl _publisher;
        private static ISurveyDesignTimeCtrl _surveyDisignCtrl;
        private static ISurveyRuntimeCtrl _surveyRuntimeCtrl;
        private static IHtmlPreConverter _htmlPreConvert;
        private static IHtmlDesignConverter _htmlDesignConvert;
        private static SurveyCache _designTimeCache;
        private static SurveyCache _runTimeCache;
        private static IRunTimeTopicDataCtrl _runTimeTopicDataCtrl;

        public static IPublishCtrl GetPublisher()
        {
            if (_publisher == null)
            {
                _publisher = new PublishCtrl();
            }
            return _publisher;
        }

        public static ISurveyDesignTimeCtrl GetDesignTimeCtrl()
        {
            if (_surveyDisignCtrl == null)
            {
                _surveyDisignCtrl = new SurveyDesignTimeCtrl();
            }
            return _surveyDisignCtrl;
        }

        public static ISurveyRuntimeCtrl GetRunTimeCtrl()
        {
            if (_surveyRuntimeCtrl == null)
            {
                _surveyRuntimeCtrl = new SurveyRuntimeCtrl();
            }
            return _surveyRuntimeCtrl;
        }

        public static IHtmlPreConverter GetHtmlPreConverter()
        {
            if (_htmlPreConvert == null)
            {
                _htmlPreConvert = new HtmlPreConverter();
            }
            return _htmlPreConvert;
        }

        public static IHtmlDesignConverter GetHtmlDesignConverter()
        {
            if (_htmlDesignConvert == null)
            {
                _htmlDesignConvert = new HtmlDesignConverter();
            }
            return _htmlDesignConvert;
        }

        /// <summary>
        /// Internal, like GetRunTimeCache, so the caches are reachable only from within this
        /// assembly.
        /// </summary>
        internal static SurveyCache GetDesinTimeCache()
        {
            if (_designTimeCache == null)
            {
                _designTimeCache = new SurveyCache();
                // Time is set to 600 for both caches, and only CacheName tells them apart.
                _designTimeCache.Time = 600;
                _designTimeCache.CacheName = DesignTime;
            }
            return _designTimeCache;
        }

        internal static SurveyCache GetRunTimeCache()
        {
            if (_runTimeCache == null)
            {
                _runTimeCache = new SurveyCache();
                _runTimeCache.Time = 600;
                _runTimeCache.CacheName = RunTime;
            }
            return _runTimeCache;
        }

        public static IRunTimeTopicDataCtrl GetRunTimeTopicDataCtrl()
        {
            if (_runTimeTopicDataCtrl == null)
            {
                _runTimeTopicDataCtrl = new RunTimeTopicDataCtrl();
            }
            return _runTimeTopicDataCtrl;
        }
    }
}
