using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json;

namespace ActionEnumeration
{
    /// <summary>
    /// Stores links between bowtie boxes
    /// </summary>
    internal sealed class Link2
    {
        public int Source;
        public int Target;
        public float Weight=1f;
        public Link2(int source, int target)
        {
            Source = source;
            Target = target;
        }
        public Link2(int source, int target, float weight)
        {
            Source = source;
            Target = target;
            Weight = weight;

        }

    }

    /// <summary>
    /// The core class of the bowtie diagram algorithm
    /// </summary>
    internal sealed class Graph
    {
        public List<DiagramItem2> Nodes;
        public List<Link2> Links;
        public Graph()
        {
            Nodes = new List<DiagramItem2>();
            Links = new List<Link2>();

        }

    }

    internal sealed class ForceLayout
    {
        /// <summary>
        /// The graph whose nodes are laid out
        /// </summary>
        private Graph graph;

        /// <summary>
        /// Neighbor indices of each node
        /// </summary>
        int[][] neighbors;

        /// <summary>
        /// Link weights of each node's neighbors
        /// </summary>
        float[][] neighborWeights;

        /// <summary>
        /// This is the Connected component center
        /// </summary>
        PointF center;



        /// <summary>
        /// exponent applied to distances and strength cycling
        /// </summary>
        float exponent = 2;
        /// <summary>
        /// strength of gravity
        /// </summary>
        float gravity = 0;
        float strength = 1;
        /// <summary>
        /// scaling factor
        /// </summary>
        float scalingFactor = 0.01f;

        public ForceLayout()
        {

        }

#pragma warning disable IDE1006 // Naming Styles

        static float[] strengthCycle = { 0.95f, 0.9f, 0.85f, 0.8f, 0.75f, 0.8f, 0.85f, 0.9f, 0.95f, 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.4f, 1.3f, 1.2f, 1.1f, 1f };

#pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        /// Must be called before Run, since it builds the adjacency arrays from the current links.
        /// </summary>
        public void Initialize(Graph graph, int exponent, float gravity)
        {
			this.graph=graph;
			this.exponent=exponent;
			this.gravity=gravity;
			BuildNeighbors();

		}
		public void BuildNeighbors()
        {
            //initialize the adjacency list arrays
            neighbors = new int[graph.Nodes.Count][];
            neighborWeights = new float[graph.Nodes.Count][];
            int[] counts = new int[graph.Nodes.Count];
            //populate their sizes
            for (int i = 0; i < graph.Links.Count; i++)
            {
                // Source and Target must be valid node indices, or this throws.
                counts[graph.Links[i].Source]++;
                counts[graph.Links[i].Target]++;
            }
            //initialize them to those sizes
            for (int i = 0; i < graph.Nodes.Count; i++)
            {
                neighbors[i] = new int[counts[i]];
                neighborWeights[i] = new float[counts[i]];
            }

            //now finally populate the adjacency lists
            counts = new int[graph.Nodes.Count];
            for (int i = 0; i < graph.Links.Count; i++)
            {
                var link = graph.Links[i];
                if (link.Source != link.Target)//without self loops
                {
                    neighbors[link.Source]
                        [counts[link.Source]] = link.Target;
                    neighbors[link.Target]
                        [counts[link.Target]] = link.Source;

                    neighborWeights[link.Source]
                        [counts[link.Source]] = link.Weight;
                    neighborWeights[link.Target]
                        [counts[link.Target]] = link.Weight;

                    counts[link.Source]++;
                    counts[link.Target]++;
                }
            }
        }

        /// <summary>
        /// layout algorithm. Note that this doesn't take paramters as these are already embedded into the object making it easier to integrate
        /// into the GUI.
        /// </summary>
         public void Run()
        { 
            int iterations = 4000;
            // Also guards ComputeDisplacement, which divides by Nodes.Count - 1.
            if (graph.Nodes.Count <= 1)
                return;
            Console.WriteLine(StringTable.GetResourceString(258961)+ iterations.ToString()+StringTable.GetResourceString(259012));
            // Strength is restored from this value at the end of every cycle-driven run.
            float baseStrength = strength;
            for (int i = 1; i <= iterations; i++)
            {
                // Steps from iterations - 20 onward (the last 21) run at base strength, which also
                // leaves the strength field at its starting value for the next Run.
                if (i < iterations - 20)
                    strength = baseStrength
                        * (float)Math.Pow(strengthCycle[i % strengthCycle.Length], exponent);
                else
                    strength = baseStrength;
                Step();
            }
            
        }
        public void Step()
        {
            // The center is taken once per step, before any box moves, but nodes are moved in
            // place, so later nodes in the loop see the new positions of earlier ones.
            ComputeCenter();
            for (int i = 0; i < graph.Nodes.Count; i++)
            {
                // Selected boxes stay fixed yet still push, pull and count toward the center.
                if (graph.Nodes[i].IsSelected)
                    continue;
                PointF displacement = ComputeDisplacement(i);

                // Each axis moves at most 5000 units per step; with scalingFactor 0.01 the raw
                // displacement is capped at 500000.
                if (displacement.X * scalingFactor > 5000)
                {
                    displacement.X = 5000 / scalingFactor;
                }
                if (displacement.X * scalingFactor < -5000)
                {
                    displacement.X = -5000 / scalingFactor;
                }
                if (displacement.Y * scalingFactor > 5000)
                {
                    displacement.Y = 5000 / scalingFactor;
                }
                if (displacement.Y * scalingFactor < -5000)
                {
                    displacement.Y = -5000 / scalingFactor;
                }
                graph.Nodes[i].Location.X = graph.Nodes[i].Location.X + displacement.X * scalingFactor;
                graph.Nodes[i].Location.Y = graph.Nodes[i].Location.Y + displacement.Y * scalingFactor;
            }
        }
        /// <summary>
        /// helper function. computes the distance between two points
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        float Distance(PointF first, PointF second)
        {
            float dx = first.X - second.X;
            float dy = first.Y - second.Y;
            return (float)Math.Sqrt(dx * dx +
                    dy * dy);
        }

        /// <summary>
        /// computes the center point of a connected component
        /// </summary>
        void ComputeCenter()
        {
            center = new PointF(0, 0);
            // Plain average of all box locations, selected ones included.
            for (int i = 0; i < graph.Nodes.Count; i++)
            {
                center.X += graph.Nodes[i].Location.X;
                center.Y += graph.Nodes[i].Location.Y;
            }
            center.X /= graph.Nodes.Count;
            center.Y /= graph.Nodes.Count;
        }
        /// <summary>
        /// computes the displacement for the ith node.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        PointF ComputeDisplacement(int index)
        {
            PointF result = new PointF(0, 0);
            PointF repulsion = ComputeRepulsion(index);
            // All three forces are divided by the number of other nodes, so the step size stays
            // comparable as the graph grows.
            result.X = result.X + repulsion.X / (graph.Nodes.Count - 1);
            result.Y = result.Y + repulsion.Y / (graph.Nodes.Count - 1);
            PointF attraction = ComputeAttraction(index);
            result.X = result.X + attraction.X / (graph.Nodes.Count - 1);
            result.Y = result.Y + attraction.Y / (graph.Nodes.Count - 1);
            PointF gravityVector = ComputeGravity(index);
            result.X = result.X + gravityVector.X / (graph.Nodes.Count - 1);
            result.Y = result.Y + gravityVector.Y / (graph.Nodes.Count - 1);

            return result;
        }

        /// <summary>
        /// this is the repulsive vector for the ith node
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        PointF ComputeRepulsion(int index)
        {
            PointF result = new PointF(0, 0);
            Type entityType = graph.Nodes[index].Entity.GetType();

            for (int i = 0; i < graph.Nodes.Count; i++)
            {
                if (index == i)
                    continue;
                
                var differentType = true;
                if (graph.Nodes[i].Entity.GetType()==entityType)
                    differentType = false;

                var distance = Distance(graph.Nodes[index].Location,
                    graph.Nodes[i].Location);
                // Coincident boxes are skipped to avoid division by zero, so they exert no push on
                // each other.
                if (distance == 0)
                    continue;
                // The negative sign pushes away. Same-type boxes get a vector of size Scale
                // product / distance; different types are divided by distance once more, so beyond
                // distance 1 they repel each other less.
                var force =- strength *  graph.Nodes[i].Scale * graph.Nodes[index].Scale / (distance * distance);
                if(differentType)
                    force /= distance;
                result.X = result.X + (graph.Nodes[i].Location.X - graph.Nodes[index].Location.X) * force;
                result.Y = result.Y + (graph.Nodes[i].Location.Y - graph.Nodes[index].Location.Y) * force;
            }
            return result;
        }
        /// <summary>
        /// this is the attraction vector along the links of the ith node
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        PointF ComputeAttraction(int index)
        {
            PointF result = new PointF(0, 0);
            for(int i=0;i< neighbors[index].Length;i++)
            {
                if (neighbors[index][i] == index)
                    continue;
                var distance = Distance(graph.Nodes[neighbors[index][i]].Location, graph.Nodes[index].Location);
                if (distance == 0)
                    continue;
                // The vector grows as weight * distance^(exponent + 1); with weight 1, exponent 2
                // and distance 10 that is 1000 before the division by Nodes.Count - 1 and scaling.
                var force = neighborWeights[index][i] * (float)Math.Pow(distance, exponent);
                result.X = result.X + (graph.Nodes[neighbors[index][i]].Location.X - graph.Nodes[index].Location.X) * force;
                result.Y = result.Y + (graph.Nodes[neighbors[index][i]].Location.Y - graph.Nodes[index].Location.Y) * force;
            }
            return result;
        }
        /// <summary>
        /// this is the gravity vector towards the center for the ith node
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        PointF ComputeGravity(int index)
        {
            PointF result = new PointF(0, 0);
            // Linear in the distance to the center; a gravity of 0 turns it off.
            result.X = gravity * strength * (center.X - graph.Nodes[index].Location.X);
            result.Y = gravity * strength * (center.Y - graph.Nodes[index].Location.Y);
            return result;
        }
    }
}
