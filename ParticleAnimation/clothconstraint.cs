/*
 * Stores grid column and row counts for a constraint whose Satisfy leaves the cluster unchanged.
 */
namespace ParticleAnimation
{
    public class ClothConstraint : Constraint
    {

        int m_wcount;
        int m_hcount;

        public ClothConstraint(int wcount, int hcount)
        {
            m_wcount = wcount;
            m_hcount = hcount;
        }

        public void Satisfy(Cluster cluster, float time, bool reverse)
        { }


    }
}
