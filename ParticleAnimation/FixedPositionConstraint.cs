/*
 * Constraint that pins one particle, chosen by index, to a node's animated position at the given
 * time; the reverse flag is ignored and PrevPosition is left unchanged.
 */
using GraphicsEngine;

namespace ParticleAnimation {
    public class FixedPositionConstraint : Constraint {

        private Node m_Node;

        private int m_Index;

        public FixedPositionConstraint (Node node, int ClusterIndex) {
            m_Node = node;
            m_Index = ClusterIndex;
        }

        public void Satisfy (Cluster cluster, float time, bool reverse) {
            Microsoft.DirectX.Vector3 pos = m_Node.GetPosition (time);
            cluster.Particles[m_Index].Position = pos;
        }

    }
}
