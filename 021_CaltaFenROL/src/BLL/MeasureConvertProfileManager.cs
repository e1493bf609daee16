/*
 * Saves, reads and deletes one MeasureConvertProfileDefine per user through IProfileServices. Each
 * method builds a new ProfileDef keyed by user id and the fixed section name, with IsSerialize set
 * to true. Because all three build the same key, they operate on the same stored record.
 */
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL
{
	public class MeasureConvertProfileManager
	{
		/// <summary>
		/// A public static field that is not readonly, so assigning it changes the section used by
		/// all three methods. Profiles already saved under the old name are then no longer found.
		/// </summary>
		public static string DefaultProfileSection = "DataInput_MeasureConversion";

		public static void SaveProfile(int userId, MeasureConvertProfileDefine measureConvertProfileDefine)
		{
			IProfileServices profileBll = new ProfileServices();
			ProfileDef<MeasureConvertProfileDefine> profile = new ProfileDef<MeasureConvertProfileDefine>();
			profile.UserID = userId;
			profile.Section = DefaultProfileSection;
			profile.IsSerialize = true;
			profile.Contents = measureConvertProfileDefine;
			profileBll.SaveProfile<MeasureConvertProfileDefine>(profile);
		}

		/// <summary>
		/// 查询配置
		/// </summary>
        /// <param name="userId"></param>
		/// <returns></returns>
		public static MeasureConvertProfileDefine QueryProfile(int userId)
		{
			IProfileServices profileBll = new ProfileServices();
			ProfileDef<MeasureConvertProfileDefine> profile = new ProfileDef<MeasureConvertProfileDefine>();
			profile.UserID = userId;
			profile.Section = DefaultProfileSection;
			profile.IsSerialize = true;
			ProfileDef<MeasureConvertProfileDefine> result = profileBll.QueryProfile<MeasureConvertProfileDefine>(profile);
			// When nothing is stored, null is returned rather than a default object.
			if (result == null)
			{
				return null;
			}
			return result.Contents;
		}
		/// <summary>
		/// 删除配置
		/// </summary>
		/// <param name="userId"></param>
		public static void DeleteProfile(int userId)
		{
			IProfileServices profileBll = new ProfileServices();
			ProfileDef<MeasureConvertProfileDefine> profile = new ProfileDef<MeasureConvertProfileDefine>();
			profile.UserID = userId;
			profile.Section = DefaultProfileSection;
			profile.IsSerialize = true;
			// Removes the record under the same user and section key that SaveProfile writes.
			profileBll.DeleteProfile(profile);
		}

	}
}
