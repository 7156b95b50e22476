/*
 * Settings sub-pages; NotSelected marks that none is chosen.
 */
namespace HHNew.Enum
{
    public enum SettingSubMenuEnum
    {
        User,
        Admin,
        Library,
        NotSelected
    }
}
