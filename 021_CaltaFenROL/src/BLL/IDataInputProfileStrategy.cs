using System.Web;
using CaltaFen.Nep.Security;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 录入 Profile 策略
    /// </summary>
    public interface IDataInputProfileStrategy<T>
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        int UserId { get; set; }
        /// <summary>
        /// 对象ID
        /// </summary>
        int FormId { get; set; }
        /// <summary>
        /// 单位ID
        /// </summary>
        int RegId { get; set; }

        /// <summary>
        /// Describes the input section that this profile belongs to.
        /// </summary>
        DataInputSectionInfo SectionInfo { get; }

        /// <summary>
        /// Saves the profile for the current user, form and unit set above. These must be set
        /// before saving.
        /// </summary>
        int SaveProfile(ProfileDef<T> profileDef);

        /// <summary>
        /// Reads the profile for the same user, form and unit keys.
        /// </summary>
        T QueryProfile();

        /// <summary>
        /// Deletes the profile for those keys. The returned number is reported by the
        /// implementation.
        /// </summary>
        int DeleteProfile();

    }
}
