/// <summary>
/// Mutable holder through which a delayed server resend reports gems.
/// </summary>
public class IapGem
{
    public int m_gem_num;

    public IapGem(int gem_num)
    {
        m_gem_num = gem_num;
    }
}
