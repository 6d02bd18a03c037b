/*
 * Decides whether particular achievements are unlocked by checking archive flags held in the
 * GameData singleton.
 */
using UnityEngine;

public class ArchiveController
{
    public bool IsGameCenterAchievementEnabled(int achievement_name)
    {
        bool is_enabled = false;
        // Only ids 12 and 14 have a check; any other id returns false.
        switch (achievement_name)
        {
            case 12: is_enabled = IsGameCenterArchiveDiaryGet(); break;
            case 14: is_enabled = IsGameCenterArchiveAllGet(); break;
        }
        return is_enabled;
    }

    public void SubmitGameCenterAchievement(int achievement_name)
    {
    }

    //以下アーカイブ取得状況アチーブメント
    private bool IsGameCenterArchiveDiaryGet()
    {
        // All six diary archives must be held; the && chain stops at the first one missing.
        if (GameData.GetInstance().GetArchive("archive_diary_1") &&
            GameData.GetInstance().GetArchive("archive_diary_2") &&
            GameData.GetInstance().GetArchive("archive_diary_3") &&
            GameData.GetInstance().GetArchive("archive_diary_4") &&
            GameData.GetInstance().GetArchive("archive_diary_5") &&
            GameData.GetInstance().GetArchive("archive_diary_6")) return true;

        return false;
    }

    private bool IsGameCenterArchiveAllGet()
    {
        var has_achievement = true;
        var search_hash = GameData.GetInstance().GetHasArchiveDic();

        // Any false value ends the search early; an empty dictionary leaves the result true.
        foreach (var new_flg in search_hash.Values)
        {
            if (!new_flg)
            {
                has_achievement = false;
                break;
            }
        }
        if (has_achievement) return true;

        return false;
    }
}
