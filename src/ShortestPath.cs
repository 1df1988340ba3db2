/*
 * Runs a bounded neighbour search from begin to end over IPathNode nodes. The search stores Parent
 * and Target on the nodes themselves. Each node's GetClosedNeighbourList marks blocked neighbours
 * for the given transport and num, using the two most recent expansion nodes as context. On
 * success, the result lists the path from end back to begin. Otherwise the list is empty. Every
 * node in the open and closed lists gets its Parent and Target reset before returning.
 */
using System.Collections.Generic;

public class ShortestPath
{
	public List<T> Find<T>(T prevBegin, T begin, T end, Hexagon.TRANSPORT transport, int num) where T : IPathNode<T>
	{
		PriorityQueue<T> openList=new PriorityQueue<T>();
		List<T> closeList=new List<T>();
		List<T> results = new List<T>();
		
		openList.Add(begin);
		T curNode = begin;
		curNode.Target = end;

		int loopCount=0;
		T usedBegin;
		T usedPrevBegin;
		// Without a previous node, begin itself serves as both context nodes.
		if(prevBegin!=null)
		{
			usedBegin = prevBegin;
			usedPrevBegin = prevBegin;
		}
		else
		{
			usedBegin = begin;
			usedPrevBegin = begin;
		}
		while (openList.Count > 0)
		{
			loopCount++;
			curNode = openList.Pop();

			// The search stops at the eleventh pop. That node is still checked against end below.
			if(loopCount>10) break;

			if(curNode.Equal(end)) break;
			
			List<T> neighbours = curNode.GetNeighboursExclusiveNull();
			List<T> closedNeighbours = curNode.GetClosedNeighbourList(transport, num, usedPrevBegin, usedBegin);
			
			for(int i=0;i<closedNeighbours.Count;i++)
			{
				if(!closeList.Contains(closedNeighbours[i]))
					closeList.Add(closedNeighbours[i]);
			}

			for (int i = 0; i < neighbours.Count; i++)
			{
				if(!closeList.Contains(neighbours[i]))
				{
					if (openList.Contains(neighbours[i]))
					{
						// Only Parent changes here. G of the neighbour is not updated.
						if (curNode.G + 1 < neighbours[i].G)
						{
							neighbours[i].Parent = curNode;
						}
					}
					else
					{
						neighbours[i].Parent = curNode;
						neighbours[i].Target = end;
						
						openList.Add(neighbours[i]);
						// Shifts the context window: the node being expanded becomes usedBegin,
						// and the old usedBegin becomes usedPrevBegin.
						usedPrevBegin = usedBegin;
						usedBegin = curNode;
					}
				}
			}
			
			closeList.Add(curNode);
		}
		// The last node popped is in neither list yet; it is reset with the closed ones.
		closeList.Add(curNode);
		if (!curNode.Equal(end))
		{
			ResetOpenList(openList);
			ResetCloseList(closeList);
			return results;
		}
		
		// Walks the Parent links for at most 100 steps, so the list runs from end to begin.
		for (int count = 0;count<100 && curNode.Parent != null; curNode = curNode.Parent, count++)
		{
			results.Add(curNode);
		}
		results.Add(curNode);
		
		ResetOpenList(openList);
		ResetCloseList(closeList);
		
		return results;
	}
	
	private void ResetOpenList<T>(PriorityQueue<T> _openList) where T : IPathNode<T>
	{
		for (int i = 0;i < _openList.Count; i++)
		{
			_openList[i].Parent = default(T);
			_openList[i].Target = default(T);
		}
	}
	
	private void ResetCloseList<T>(List<T> _closeList) where T : IPathNode<T>
	{
		for (int i = 0;i < _closeList.Count; i++)
		{
			_closeList[i].Parent = default(T);
			_closeList[i].Target = default(T);
		}
	}
}
