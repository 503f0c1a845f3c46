using UnityEngine;

/// <summary>
/// Carries the reward that OnClickHandle shows in a dialog when this object is clicked.
/// </summary>
public class RewardForm : MonoBehaviour
{
    public Reward m_reward;
}
