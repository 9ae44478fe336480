/*
 * Wraps each news response in a News, keeps them in the given order, and hands out that list.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.News;
using System.Collections.Generic;



namespace Allavo.Domain.News
{
    /// <summary>
    /// ニュースのリスト
    /// </summary>
    public class NewsList
    {
        private List<News> _newses = new List<News>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NewsList(MasterNewsResponse[] newses)
        {
            // A null array throws here on Length, while an empty one gives an empty list.
            for (int cnt = newses.Length, i = 0; i < cnt; ++i)
            {
                var news = new News(newses[i]);

                _newses.Add(news);
            }
        }

        /// <summary>
        /// ニュースリストを取得する
        /// </summary>
        /// <returns></returns>
        public List<News> GetNewses()
        {
            // Returns the internal list, not a copy.
            return _newses;
        }
    }
}
