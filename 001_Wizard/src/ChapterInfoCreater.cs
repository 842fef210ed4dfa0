/*
 * Builds a list of chapter entries for the area select screen from the story info records, once,
 * in the constructor. If a character id is selected (non-zero), records for other characters are
 * skipped. GetChapterData hands back that same list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャプター情報作成
/// 
/// チャプター情報をリストに格納します
/// キャラの絞込をかけた場合は選択した情報格納し返す
/// </summary>
public class ChapterInfoCreater
{
    /// <summary>
    /// チャプター情報リスト
    /// </summary>
    private  List<AreaSelectUI.ChapterData> _chapterDataList;

    /// <summary>
    /// コンストラクタ
    /// 
    /// チャプター情報を作成します
    /// またキャラの絞込チェックを行い該当データを返します
    /// </summary>
    public ChapterInfoCreater()
    {
        // The capacity of 8 is only a starting size, and the list grows if more chapters pass the
        // filter.
        _chapterDataList = new List<AreaSelectUI.ChapterData>(8);
        AreaSelectUI.ChapterData chapterData = null;

        foreach (StoryInfoData storyInfoData in Wizard.Data.StoryInfo.DataList)
        {
            // A selected id of 0 keeps every record, while a selected id of 3 keeps only records
            // whose chara_id is 3.
            if(AreaSelectUI._selectCharaId != 0 && AreaSelectUI._selectCharaId != storyInfoData.chara_id)
            {
                continue;
            }
            chapterData = new AreaSelectUI.ChapterData();
            chapterData.ChapterID = storyInfoData.chapter_id;
            // bg_file_name must hold numeric text, because int.Parse throws on anything else and
            // that stops the whole list from being built.
            chapterData.ChapterBGID = int.Parse(storyInfoData.bg_file_name);
            chapterData.ChapterEffectPath = storyInfoData.chapter_effect_path;
            chapterData.MapIconPos.x = float.Parse(storyInfoData.x_coordinate);
            chapterData.MapIconPos.y = float.Parse(storyInfoData.y_coordinate);
            chapterData.IsVisibleMapIcon = storyInfoData.ShowCoordinate;
            chapterData.IsEnableDragMapBG = storyInfoData.IsEnableDragMapBG;
            chapterData.Reward = storyInfoData.reward;
            chapterData.IsUnderMaintenance = storyInfoData.IsMaintenanceChapter;
            chapterData._isExistStoryBattle = storyInfoData._isExistBattle;
            chapterData.ShowSubtitles = storyInfoData.ShowSubitles;
            chapterData.IsOpen = storyInfoData.is_released;
            chapterData.ClearState = storyInfoData.ClearStatus;
            _chapterDataList.Add(chapterData);
        }
    }

    /// <summary>
    /// チャプターリスト取得
    /// 
    /// チャプター情報が格納されているリストを返す
    /// </summary>
    /// <returns> チャプター情報リスト </returns>
    public List<AreaSelectUI.ChapterData> GetChapterData()
    {
        // This returns the stored list itself rather than a copy, so a caller's changes show up in
        // later calls.
        return _chapterDataList;
    }
}
