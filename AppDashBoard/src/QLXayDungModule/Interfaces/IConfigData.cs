/*
 * Nine parameterless getters returning string names and codes, int IDs and a role name;
 * IConfigUtils repeats all nine.
 */
namespace QLXayDungModule.Interfaces
{
    public interface IConfigData
    {
        string GetUserName();

        string GetFullName();

        int GetDonViID();

        int GetUserID();

        string GetMaDonVi();

        int GetQuanHuyenID();

        string GetMaPhuongXa();

        int GetPhuongXaID();


        string GetRoleNameXayDung();
    }
}
