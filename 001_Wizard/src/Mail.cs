/*
 * The present list screen. On open it builds rows from Data.MailTop by cloning the hidden
 * _mailItem template into the scroll view. Rows from earlier builds are reused and spare ones are
 * hidden. A row's button reads that single present through TaskManager, which calls OnReadMail
 * back by its name. OnReadMail then refetches the mail list and rebuilds the rows when the
 * connection calls back.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// プレゼント(メール)画面
/// </summary>
public class Mail : UIBase
{
	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private NguiObjs _mailItem;

	private readonly List<NguiObjs> _items = new List<NguiObjs>();

	/// <summary>受け取り期限(unix時刻)の表示。端末の時刻で出す</summary>
	public static string GetTimeLeft(long limitTime)
	{
		// The limit is a unix time. It is turned into a DateTime and then formatted in the
		// device's local time.
		return ConvertTime.ToLocal(ConvertTime.UnixTimeToDateTime(limitTime), ConvertTime.FORMAT.TIME_DATE_LONG);
	}

	public override void onFirstStart()
	{
		IsShowFooterMenu = true;
	}

	protected override void onOpen()
	{
		UpdateList();
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	/// <summary>受け取ったプレゼント(Data.MailTop)を、行(_mailItem)を写して並べ、受け取り期限を出す。行のボタンでそのプレゼントを受け取る</summary>
	private void UpdateList()
	{
		List<MailData> mails = Data.MailTop.data != null ? Data.MailTop.data.mail_data_list : new List<MailData>();
		_mailItem.gameObject.SetActive(false);
		// Only grows. Rows are never destroyed, and surplus rows are hidden below.
		for (int i = _items.Count; i < mails.Count; i++)
		{
			_items.Add(NGUITools.AddChild(_scrollView.gameObject, _mailItem.gameObject).GetComponent<NguiObjs>());
		}
		for (int i = 0; i < _items.Count; i++)
		{
			bool isUsed = i < mails.Count;
			_items[i].gameObject.SetActive(isUsed);
			if (isUsed)
			{
				_items[i].labels[0].text = mails[i].message;
				TimeLeftUpdate timeLeft = _items[i].GetComponent<TimeLeftUpdate>();
				timeLeft.mailData = mails[i];
				timeLeft.UpdateTime();
				// Copied to a local so that each click handler captures this row's id and not the
				// shared loop index.
				long presentId = mails[i].present_id;
				// Assigning onClick replaces the handler a reused row had before, instead of
				// adding a second one.
				UIEventListener.Get(_items[i].buttons[0].gameObject).onClick = g => Receive(presentId);
			}
		}
		_scrollView.ResetPosition();
	}

	private static bool IsTutorial
	{
		get { return Data.Load.data.user_tutorial.TutorialStep != UserTutorial.TUTORIAL_END; }
	}

	private void Receive(long presentId)
	{
		// The callback is passed as the method name "OnReadMail", so renaming that method breaks
		// the callback.
		TaskManager.GetInstance().StartReadMail(gameObject, "OnReadMail", new List<long> { presentId }, IsTutorial);
	}

	/// <summary>受け取った後は一覧を取り直して並べ直す</summary>
	private void OnReadMail()
	{
		MailTopTask task = GameMgr.GetIns().GetMailTopTask();
		task.SetParameter(IsTutorial);
		// The callback ignores the result argument and rebuilds the list from whatever
		// Data.MailTop holds.
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, result => UpdateList(), null, null, true, false, true));
	}
}
