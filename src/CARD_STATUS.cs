using UnityEngine;

/// <summary>
/// SLOT_DISABLE is -2, so SLOT_UNLOCK is -1 and SLOT_OPEN is 0.
/// </summary>
public enum CARD_STATUS{
	SLOT_DISABLE = -2,	//ココは利用不可能
	SLOT_UNLOCK,		//ココのカードをドラッグして持っていけば移動出来る
	
	SLOT_OPEN,		//カードが空いており、カードを投入出来る
	SLOT_TIMER_MOVE,		//カードを投入済みで、中でトレーニング積み中
	SLOT_TIMER_FINISH,	//トレーニングが終了し、カードを取り出して良い。
};
