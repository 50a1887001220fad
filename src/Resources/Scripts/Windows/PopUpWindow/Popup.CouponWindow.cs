/*
 * Presents a coupon-entry popup, submits the typed code through GameClient and, on success, adds
 * any returned mail to the session. Show loads the prefab, attaches it to the camera, then
 * ShowWindow stores the callback, clears the input and publishes the static instance. Close undoes
 * this: it clears the instance, invokes the callback and destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;


public delegate void CouponWindowCallback();

public class CouponWindow : MonoBehaviour
{
	private static CouponWindow instance ;
	public static CouponWindow Instance {
		get {
			return instance ;
		}
	}
	public UIInput inputCode ;
	private CouponWindowCallback resultCallback ;


	public static void Show( CouponWindowCallback callback )
	{
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/CouponWindowWidget");

		CouponWindow window = go.GetComponent<CouponWindow>() ;

		UIUtil.AttachToCamera( go ) ;
		go.transform.localPosition = Vector3.zero ;
		go.transform.localScale = Vector3.one;

		window.ShowWindow( callback ) ;
	}

	private void ShowWindow( CouponWindowCallback cb ){
		resultCallback = cb ;
		inputCode.text = string.Empty ;
		instance = this ;
	}

	private void UseCoupon(){
		string code = inputCode.text ;
		// Empty input only shows an error notice, and no request is sent.
		if( string.IsNullOrEmpty( code ) ){
			NoticeWindow.Show( Localizer.LT( "code.couponwindow.cs.1" ), NoticeWindow.NoticeType.Error );
		}else{
			GameClient.Instance.UseCoupon( code, new GameRequestCallback( delegate( ResponseType responseType, LitJson.JsonData data ) {
				if( responseType == ResponseType.OK ){
					List<MailSchema> list = Serialize.deserializeListFromJson<MailSchema>( data );
					// A null list skips the merge but still reports success; otherwise entries are
					// appended and the list re-sorted by time.
					if( list != null ){
						for( int i=0; i<list.Count; i++ ){
							Session.Instance.teamInfo.mailList.Add( list[ i ] );
						}
						Session.Instance.teamInfo.sortMailByTime();
					}
					// The window closes only when this notice is dismissed.
					NoticeWindow.Show(Localizer.LT("code.couponwindow.cs.2"), new NoticeWindowCloseCallback(Close), NoticeWindow.NoticeType.Info);
					return true ;
				}else{
					return false ;
				}
			} ) );
		}
	}

	public void Close(){
		instance = null ;
		resultCallback();
		Destroy( this.gameObject ) ;
	}
}
