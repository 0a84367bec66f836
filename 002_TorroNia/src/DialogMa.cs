/*
 * Builds an in-memory dialog table from config rows and steps through it one entry at a time. Init
 * groups DialogMeta rows by GroupId, then by Id within a group into DialogData entries, so one Id
 * can hold several rows that act as choice branches. StartDialog picks a group and resets the
 * position, so it must be called before NextDialog. Each NextDialog call then follows the chosen
 * row's NextId to the entry with that Id.
 */
using System.Collections.Generic;

/// <summary>
/// 对话管理器
/// </summary>
public class DialogMa {
    /// <summary>
    /// Maps each GroupId to that group's DialogData entries, kept in the order in which each Id
    /// first appears in the input.
    /// </summary>
    private Dictionary<int, List<DialogData>> mDic = new Dictionary<int, List<DialogData>>();

    private DialogData mCurDialog;//当前的对话

    private List<DialogData> mCurDialogList;//当前的对话列表

    //传入配置表 静态对话
    public void Init(List<DialogMeta> data) {
        List<DialogData> temp = new List<DialogData>();
        foreach (DialogMeta meta in data) {
            temp = new List<DialogData>();
            // Rows that share both GroupId and Id go into the same DialogData, and a new Id in an
            // existing group gets its own entry.
            if (mDic.ContainsKey(meta.GroupId)) { //如果已经有了对话Id，那么只要把当前项加进去 无须再创建新的
                List<DialogData> dialogList = mDic[meta.GroupId];
                bool found = false;
                for (int i = 0; i < dialogList.Count; i++) {
                    if (dialogList[i].DialogList[0].Id == meta.Id) {
                        dialogList[i].DialogList.Add(meta);
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    DialogData newDialog = new DialogData();
                    newDialog.Id = meta.Id;
                    newDialog.DialogList = new List<DialogMeta>();
                    newDialog.DialogList.Add(meta);
                    dialogList.Add(newDialog);
                }
            }
            else {
                mDic.Add(meta.GroupId, temp);
                DialogData dialog = new DialogData();
                dialog.Id = meta.Id;
                dialog.DialogList = new List<DialogMeta>();
                dialog.DialogList.Add(meta);
                temp.Add(dialog);
            }
        }
        foreach (List<DialogData> dialogs in mDic.Values) {
            foreach (var dialog in dialogs) {
                if (dialog.DialogList != null) {
                    dialog.DialogList.Sort((x, y) => x.Id - y.Id);
                }
            }
        }
    }

    //获取所有对话 
    public List<DialogData> GetAll(int guidId) {
        if (mDic.ContainsKey(guidId)) {
            return mDic[guidId];
        }
        return null;
    }

    //开始一段对话
    public DialogData StartDialog(int guidId) {
        mCurDialog = null;
        // This uses the indexer, so an unknown group throws KeyNotFoundException, while GetAll
        // returns null for the same case.
        mCurDialogList = mDic[guidId];
        return NextDialog();
    }

    /// <summary>
    /// 获得下一段对话
    /// </summary>
    /// <param name="select">点击了第几个对话选择框，默认为第一个(主线剧情)</param>
    /// <returns></returns>
    public DialogData NextDialog(int select = 0) {
        if (mCurDialogList.Count == 0)
            return null;
        // The first call after StartDialog returns the group's first entry and ignores select.
        if (mCurDialog == null) {
            mCurDialog = mCurDialogList[0];
            return mCurDialog;
        }
        else {

            // select indexes the current entry's rows. For example, if entry 1 holds rows with
            // NextId 2 and 5, select 1 moves to entry 5. An index past the row count throws.
            int nextId = mCurDialog.DialogList[select].NextId;
            // NextId 0 marks the end of the conversation, so null is returned and the position
            // stays on the current entry.
            if (nextId == 0) {
                return null;
            }

            for (int i = 0; i < mCurDialogList.Count; i++) {
                if (mCurDialogList[i].Id == nextId) {
                    mCurDialog = mCurDialogList[i];
                    return mCurDialogList[i];
                }
            }

            // A NextId with no matching entry in the group also returns null and leaves mCurDialog
            // unchanged.
            return null;
        }

    }
}

/// <summary>
/// 文本对话配置
/// </summary>
public class DialogMeta {
    /// <summary>
    /// 对话编号
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 对话组
    /// </summary>
    public int GroupId { get; set; }

    /// <summary>
    /// 对话头像
    /// </summary>
    public string Head { get; set; }

    /// <summary>
    /// 对话内容
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// 下一段对话
    /// </summary>
    public int NextId { get; set; }

    /// <summary>
    /// 音频地址，此字段为地址字段
    /// </summary>
    public string Audio { get; set; }
}

public class DialogData {
    /// <summary>
    /// 对话编号
    /// </summary>
    public int Id { get; set; }

    public List<DialogMeta> DialogList { get; set; }

}
