/*
 * Plain data holder for a topic group: an id, its own key, its parent's key, a title and its
 * topics.
 */
namespace CaltaFen.ROL.Survey.Definition
{
    public class TopicGroup : Common.ITopicGroup, Common.ICtrl
    {
        public int Id { get; set; }
        public string ParentKey { get; set; }
        public Common.ITopicCollection Topics { get; set; }
        public string Key { get; set; }
        public string Title { get; set; }
    }

}
