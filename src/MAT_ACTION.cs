/// <summary>
/// Tracked purchase actions, one per gem pack (IapPurchase.trackPurchase: 100, 500, 1100, 2500,
/// 3750, 7500, 18000 gems), passed as int to LYUtil.TrackMATAction.
/// </summary>
public enum MAT_ACTION
{
    MAT_PAY_1,
    MAT_PAY_2,
    MAT_PAY_3,
    MAT_PAY_4,
    MAT_PAY_5,
    MAT_PAY_6,
    MAT_PAY_7
}
