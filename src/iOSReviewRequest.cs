using UnityEngine;
using UnityEngine.UI;


public class iOSReviewRequest : MonoBehaviour {

	public static void Request() {
#if UNITY_IOS
		UnityEngine.iOS.Device.RequestStoreReview();
#endif
		return;
	}
}
