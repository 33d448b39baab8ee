/*
 * One id, label and value row for the profile page, fixed at construction since the setters are
 * private.
 */
namespace IxveTec.Models.Views.UserProfilePage
{
    public class UserProfileListItemModel
    {
        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Value { get; private set; }

        public UserProfileListItemModel(string id, string name, string value)
        {
            Id = id;
            Name = name;
            Value = value;
        }
    }
}
