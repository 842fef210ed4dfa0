/*
 * Builds a scrolling list of the ticket items the player holds and gives each row a button that
 * jumps to the matching scene. Init filters the master item list and shows only the no-item object
 * when nothing qualifies. Otherwise it sets up the wrap content and hides the parent dialog while
 * the ticket icons load as one asset group, then shows the dialog and lays out the rows. The wrap
 * content calls _OnInitializeItem for each visible row, which hands the row to SetContents to fill
 * its texts, icon and button. OnDestroy releases the loaded group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UserTicketCountDialog : MonoBehaviour
{

	[SerializeField]
    private UIWrapContent _wrapContents;
	[SerializeField]
	private WrapContentsScrollBarSize _wrapScrollbarSize;
	[SerializeField]
	private UIScrollBarWrapContent _wrapScrollbarContents;
	[SerializeField]
	private GameObject _noItemObject;
	
	private DialogBase _parentDialog;

	/// <summary>
	/// Asset paths of the listed icons, loaded together in Init and removed together in OnDestroy.
	/// </summary>
	private List<string> _loadFileList = new List<string>();
      
	private struct ItemColumn
	{
		public int UserGoodsId;
		public string IconTextureName;
		public int PossetionNumber;
		public string unitFormat;
	}

	private List<ItemColumn> _itemList = new List<ItemColumn>();
	
	// Use this for initialization
	public void Init (DialogBase parentDialog) {

		_parentDialog = parentDialog;

		// ItemColumn is a struct, so each Add stores a copy, and reusing this one variable across
		// iterations does not change entries already added.
		ItemColumn data = new ItemColumn();
		for(int i = 0 ; i < Wizard.Data.Master.ItemList.Count; i++)
		{
			int possetionNumber = Wizard.PlayerStaticData.GetItemNum(Wizard.Data.Master.ItemList[i].UserGoodsId);
			// An item is listed only if the player holds a positive count of it and the item rules
			// treat it as a ticket.
			if( 0 < possetionNumber && Wizard.Item.IsTicket(Wizard.UserGoods.Type.Item, Wizard.Data.Master.ItemList[i].UserGoodsId) )
			{
				data.UserGoodsId = Wizard.Data.Master.ItemList[i].UserGoodsId;
				data.IconTextureName = Wizard.Data.Master.ItemList[i].thumbnail;
				data.PossetionNumber = possetionNumber;
				data.unitFormat = Wizard.Data.Master.ItemList[i].unitFormat;
				_itemList.Add( data );

				_loadFileList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( data.IconTextureName, Cute.ResourcesManager.AssetLoadPathType.Item ) );
			}
		}

		if( _itemList.Count == 0 )
		{
			_noItemObject.SetActive(true);
			
			_wrapContents.gameObject.SetActive( false );
			_wrapScrollbarContents.gameObject.SetActive( false );
		}
		else
		{
			UIScrollView scrollView = _wrapContents.transform.parent.GetComponent<UIScrollView>();
			UIPanel panel = scrollView.GetComponent<UIPanel>();
			
			_noItemObject.SetActive(false);
			_wrapContents.gameObject.SetActive(true);
			_wrapScrollbarContents.gameObject.SetActive( true );
			_wrapContents.onInitializeItem = this._OnInitializeItem;
			// Rows are indexed from 0 down to negative values. With 3 items, maxIndex is 0 and
			// minIndex is -2, and _OnInitializeItem negates realIndex to get list index 0, 1 or 2.
			_wrapContents.maxIndex = 0;
			
			_wrapScrollbarContents.m_WrapContents = _wrapContents;
			_wrapContents.minIndex = -(_itemList.Count -1);
	 		scrollView.ResetPosition();
	 		
			// When all rows fit, the scroll bar is hidden and scrolling is disabled. For example,
			// 3 rows of itemSize 120 take 360, which is less than a panel height of 400.
			if( panel.height > _itemList.Count * _wrapContents.itemSize )
			{
				scrollView.verticalScrollBar.gameObject.SetActive( false );
				scrollView.enabled = false;
			}
			else
			{
				scrollView.verticalScrollBar.gameObject.SetActive( true );
				scrollView.enabled = true;
			}
			
			
			// The parent dialog stays hidden behind the center loading indicator until the icon
			// group is loaded, so SetContents can fetch the textures synchronously.
			parentDialog.SetActive(false);

			UIManager.GetInstance().createInSceneCenterLoading();

			UIManager.GetInstance().StartCoroutine(
				Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadFileList,
				() =>
				{
					parentDialog.SetActive(true);
					
					UIManager.GetInstance().closeInSceneCenterLoading();
		
					_wrapScrollbarSize.ContentUpdate();
					
					// Runs after the load callback has shown the dialog, so rows are positioned
					// and initialized once the icons are available.
					_wrapContents.SortBasedOnScrollMovement();
				},
				true ) );
		}
	}

	private void _OnInitializeItem( GameObject go, int wrapIndex, int realIndex )
	{
		// Negating realIndex maps the wrap content's non-positive indices onto list positions; an
		// index outside the list hides every object in the row.
		int ItemListIndex = realIndex * -1;
		
		// GameObject名をリアルのindexに合わせる
		go.name = ItemListIndex.ToString();

		// 表示するオブジェクトの取得
		Transform[] arrTs = go.GetComponentsInChildren<Transform>(true);
		
		if( ItemListIndex >= _itemList.Count || ItemListIndex < 0 )
		{
			// データが存在しないのでGameObjectを表示しない
			foreach( Transform ts in arrTs )
			{
				ts.gameObject.SetActive(false);
			}
		}
		else
		{
			foreach( Transform ts in arrTs )
			{
				ts.gameObject.SetActive(true);
			}

			SetContents( ItemListIndex, go.GetComponent<UserTicketCountContents>() );
		}
	}

	private void SetContents( int ItemListIndex, UserTicketCountContents contents )
	{
		ItemColumn data = _itemList[ ItemListIndex ];
		int UserGoodsId = data.UserGoodsId;
		// チケット画像
		contents.IconTexture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>( Cute.Toolbox.ResourcesManager.GetAssetTypePath( _itemList[ ItemListIndex ].IconTextureName, Cute.ResourcesManager.AssetLoadPathType.Item, true ) );
		// 所持数
		Wizard.SceneTransition.TransitionData transitionData;
		contents.ItemNameLabel.text = string.Format(_itemList[ ItemListIndex ].unitFormat, Wizard.UserGoods.getUserGoodsName( Wizard.UserGoods.Type.Item, _itemList[ ItemListIndex ].UserGoodsId ), _itemList[ ItemListIndex ].PossetionNumber.ToString() );
		// 説明文
		contents.InfoLabel.text = Wizard.Data.Master.GetItemText( "ITI_" + UserGoodsId );

		// Rows are reused for different items, so the grey state, visibility and click handlers
		// are reset before the item-specific branch sets them again.
		UIManager.SetObjectToGrey( contents.ButtonChangeScene.gameObject, false );
		contents.ButtonChangeScene.gameObject.SetActive( true );
        contents.ButtonChangeScene.onClick.Clear();

		switch( UserGoodsId )
		{
			// The label and the target depend on whether the sealed mode is released; the two-pick
			// maintenance check applies only when it is not.
			case (int)Wizard.UserGoods.UserGoodsMaster.Arena_OnePassTicket: // 2pickのプレイチケット
			{
				var arenaData = Wizard.Data.ArenaData;
				var isSealedMode = arenaData.SealedMyPageResponseData.IsReleased;
				contents.ButtonLabel.text = Wizard.Data.SystemText.Get( isSealedMode ? "Arena_NewMode" : "Arena_0002" );
				if( !isSealedMode && Wizard.Data.MyPage.data.maintenance_code_list.Contains( Wizard.NetworkDefine.MAINTENANCE_TYPE.ARENA_TWOPICK_MAINTENANCE ) )
				{
					UIManager.SetObjectToGrey( contents.ButtonChangeScene.gameObject, true );

				}else{
	    			contents.ButtonChangeScene.onClick.Add(new EventDelegate(() => 
	    			{
						GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
						transitionData = new Wizard.SceneTransition.TransitionData( "2pick" );
						Wizard.SceneTransition.ChangeScene(transitionData);
	 				}));
				}
				break;
			}

			case (int)Wizard.UserGoods.UserGoodsMaster.Colosseum_Ticket: // 収穫祭
			{
				// The colosseum button gets a scene handler only outside maintenance and inside
				// the colosseum period; otherwise it is greyed with no scene handler.
				contents.ButtonLabel.text = Wizard.Data.SystemText.Get( "Colosseum_0001" );
		 		
				if( Wizard.Data.MyPage.data.maintenance_code_list.Contains( Wizard.NetworkDefine.MAINTENANCE_TYPE.COLOSSEUM ) )
				{
					UIManager.SetObjectToGrey( contents.ButtonChangeScene.gameObject, true );
				}
				else if( Wizard.Data.ArenaData.ColosseumData.IsColosseumPeriod )
				{
	    			contents.ButtonChangeScene.onClick.Add(new EventDelegate(() => 
	    			{
						transitionData = new Wizard.SceneTransition.TransitionData( "colosseum" );
				        Wizard.SceneTransition.ChangeScene(transitionData);
	    			}));
				}
				else
				{
					UIManager.SetObjectToGrey( contents.ButtonChangeScene.gameObject, true );
				}
				
				break;
			}
	        default:
			{
			    // Item ids at or above ItemToCardPackTransitionStart open the card pack scene for
			    // the gift transition whose reward is this item, and the button is hidden when no
			    // such entry exists. Lower ids outside the listed cases keep the button but get no
			    // label or scene handler here.
			    if( UserGoodsId >= (int)Wizard.UserGoods.UserGoodsMaster.ItemToCardPackTransitionStart )
			    {
			        contents.ButtonLabel.text = Wizard.Data.SystemText.Get("Mail_0022");
			 
				    Wizard.GiftTransition data2 = Wizard.Data.Master.GiftTransitionList.Find(gift => gift._rewardType == (int)Wizard.UserGoods.Type.Item && gift._rewardDetailId == UserGoodsId);
				
			        if( data2 != null )
			        {
    			        if( Wizard.Data.MyPage.data.maintenance_code_list.Contains( Wizard.NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE ) )
				        {
					        UIManager.SetObjectToGrey( contents.ButtonChangeScene.gameObject, true );
				        }
				        else
				        {
	    			        contents.ButtonChangeScene.onClick.Add(new EventDelegate( () => 
		    		        {
							    transitionData = new Wizard.SceneTransition.TransitionData("card_pack");
							    // The item id is passed as the transition status, so the card pack
							    // scene receives which ticket was used.
							    transitionData.Status = UserGoodsId;
							    Wizard.SceneTransition.ChangeScene(transitionData);
		                    }));
				        }
			        }
			        else
			        {
                        contents.ButtonChangeScene.gameObject.SetActive(false);
                    }
                    
			    }
                break;
            }
        }
		
        // Appended to every row after the branch, so a click plays the decide sound and closes the
        // parent dialog in addition to any scene handler added above.
        contents.ButtonChangeScene.onClick.Add( new EventDelegate( () =>
        {
            MoveSceneAction();
            
        }));
	}
	
	private void MoveSceneAction()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        _parentDialog.Close();
    }
    
	void OnDestroy(){
		// Releases the icon group loaded in Init; when no tickets were listed, the list is empty.
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _loadFileList );
	}
}
