// Stand-in for the parts of the NGenerics graph library that src/NGenerics lacks: a graph of
// vertices with data, joined by edges. Written for this project.
using System.Collections.Generic;

namespace NGenerics.DataStructures.General
{
    public class Vertex<T>
    {
        private readonly List<Edge<T>> _emanatingEdges = new List<Edge<T>>();

        public Vertex(T data) { Data = data; }

        public T Data { get; set; }

        /// <summary>The edges that leave this vertex (every edge it has, in an undirected graph).</summary>
        public IList<Edge<T>> EmanatingEdges { get { return _emanatingEdges; } }

        internal void AddEdge(Edge<T> edge) { _emanatingEdges.Add(edge); }
    }

    public class Edge<T>
    {
        public Edge(Vertex<T> fromVertex, Vertex<T> toVertex, bool isDirected)
        {
            FromVertex = fromVertex;
            ToVertex = toVertex;
            IsDirected = isDirected;
        }

        public Vertex<T> FromVertex { get; private set; }
        public Vertex<T> ToVertex { get; private set; }
        public bool IsDirected { get; private set; }
    }

    public class Graph<T>
    {
        private readonly List<Vertex<T>> _vertices = new List<Vertex<T>>();
        private readonly List<Edge<T>> _edges = new List<Edge<T>>();

        public Graph(bool isDirected) { IsDirected = isDirected; }

        public bool IsDirected { get; private set; }
        public IEnumerable<Vertex<T>> Vertices { get { return _vertices; } }
        public IEnumerable<Edge<T>> Edges { get { return _edges; } }

        public Vertex<T> AddVertex(T item)
        {
            var vertex = new Vertex<T>(item);
            _vertices.Add(vertex);
            return vertex;
        }

        public Edge<T> AddEdge(Vertex<T> from, Vertex<T> to)
        {
            var edge = new Edge<T>(from, to, IsDirected);
            _edges.Add(edge);
            from.AddEdge(edge);
            if (!IsDirected) to.AddEdge(new Edge<T>(to, from, false));
            return edge;
        }

        public void Clear()
        {
            _vertices.Clear();
            _edges.Clear();
        }
    }
}
