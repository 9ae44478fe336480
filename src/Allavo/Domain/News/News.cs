/*
 * Read-only view of one news entry. It keeps the response and reads each property from it on every
 * access, so later changes to that response object show through. Every property throws if the view
 * was built with null.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.News;



namespace Allavo.Domain.News
{
    /// <summary>
    /// ニュースドメインモデル
    /// </summary>
    public class News
    {
        private MasterNewsResponse _masterNews;

        public News(MasterNewsResponse masterNews)
        {
            _masterNews = masterNews;
        }

        /// <summary>
        /// ニュースID
        /// </summary>
        public int newsId
        {
            get { return _masterNews.newsId; }
        }

        /// <summary>
        /// ニュースタイトル
        /// </summary>
        public string title
        {
            get { return _masterNews.title; }
        }

        /// <summary>
        /// ニュース公開日
        /// </summary>
        public long openDate
        {
            get { return _masterNews.openDate; }
        }

        /// <summary>
        /// 配布プラットフォーム
        /// </summary>
        public int platformId
        {
            get { return _masterNews.platformId; }
        }
    }
}
