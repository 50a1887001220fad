/*
 * Grows an exploration map for one area as a graph of nodes linked in both directions. Create
 * keeps a Context holding the node list, the node cap and the next id. It repeatedly hangs a short
 * chain of new nodes from a current node through createTree, then picks a recently made node as
 * the next root, until the cap stops growth. The returned list holds only nodes created in this
 * call.
 */
namespace Core
{
    using System.Collections.Generic;

    public class ExplorerMapCreator
    {
        /// <summary>
        /// One generator is shared by every call, so maps are not reproducible from arguments
        /// alone.
        /// </summary>
        private static MersenneTwister random = new MersenneTwister();

        public static List<ExplorerModeMapNodeSchema> Create(
            int area,
            ExplorerModeMapNodeSchema startNode,
            int maxNodes)
        {
            var ctx = new Context();
            ctx.maxNodes = maxNodes;
            ctx.area = area;

            //Start node가 null이면 새로 만든다는 뜻이고 아니면 start node부터 이어가는 식으로 한다.
            ExplorerModeMapNodeSchema node;
            if (startNode == null)
            {
                node = ctx.createNode();
            }
            else
            {
                // With a start node, new ids continue after its id. The start node itself is not
                // added to the returned list, though it gains links.
                ctx.nodeIdSeed = startNode.nodeId + 1;
                node = startNode;
            }

            //계속 트리를 추가함.
            while (ctx.maxNodes > ctx.nodes.Count)
            {
                //한트리에 생성할 레벨
                int depth = random.Next(2, 3);
                int depth2 = createTree(ctx, node, depth);
                // A chain shorter than requested means the cap was hit, so building stops.
                if (depth2 < depth)
                {
                    break;
                }
                //현재까지 생성된 노드중 아무거나 픽해서 새로운 트리 추가
                if (depth2 >= 2)
                {
                    var pickNewIndex = random.Next(2, depth2);
                    // pickNewIndex counts back from the end of the list, so the next root is a
                    // recent node; a value of 2 selects the second-newest.
                    node = ctx.nodes[ctx.nodes.Count - pickNewIndex];
                }
                else
                {
                    node = startNode;
                }
            }

            return ctx.nodes;
        }

        //노드 하나에서 depth개의 레벨로 트리를 생성한다. 끝까지 진행했으면 depth를 리턴한다.
        private static int createTree(Context ctx, ExplorerModeMapNodeSchema node, int depth)
        {
            var newCreated = 0;
            for (int i = 0; i < depth; i++)
            {
                var newNode = ctx.createNode(true);
                if (newNode == null)
                {
                    break;
                }

                ctx.link(node, newNode);
                node = newNode;
                ++newCreated;
            }

            return newCreated;
        }

        private static bool checkNeedBranch(Context ctx, ExplorerModeMapNodeSchema node, int depth)
        {
            if (node.linked.Count >= 4)
            {
                return false;
            }

            return depth == 2;
        }

        private class Context
        {
            public List<ExplorerModeMapNodeSchema> nodes = new List<ExplorerModeMapNodeSchema>();

            public int maxNodes;

            public int area;

            public int nodeIdSeed;

            /// <summary>
            /// With checkMax, no node is created once the list holds maxNodes. Ids come from
            /// nodeIdSeed, which advances on every creation.
            /// </summary>
            public ExplorerModeMapNodeSchema createNode(bool checkMax = false)
            {
                if (checkMax &&
                    this.nodes.Count >= this.maxNodes)
                {
                    return null;
                }

                var newNode = new ExplorerModeMapNodeSchema();
                newNode.nodeId = this.nodeIdSeed++;
                newNode.area = area;

                this.nodes.Add(newNode);

                return newNode;
            }

            /// <summary>
            /// Records each link on both nodes by id, with no check for an existing link.
            /// </summary>
            public void link(ExplorerModeMapNodeSchema parent, params ExplorerModeMapNodeSchema[] children)
            {
                foreach (var child in children)
                {
                    parent.linked.Add(child.nodeId);
                    child.linked.Add(parent.nodeId);
                }
            }
        }
    }
}
