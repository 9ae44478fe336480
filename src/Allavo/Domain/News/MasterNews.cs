/*
 * Serializable snapshot of one news entry. The constructor copies the four values out of the
 * response, so later reads do not go back to that response.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.News;




namespace Allavo.Domain.News
{
    [System.SerializableAttribute()]
    public class MasterNews : Allavo.Domain.Core.JsonModel
    {
        //DBのカラムと名前を揃えたいので、わざとこの書き方にしてます
        public int newsId;
        public string title;
        public long openDate;
        public int platformId;

        public MasterNews(MasterNewsResponse response)
        {
            newsId = response.newsId;
            title = response.title;
            openDate = response.openDate;
            platformId = response.platformId;
        }
    }
}
