/*
 * Holds one level as compact fields and converts it into a Level with a board grid of cell codes,
 * block shape matrices and a path list. Cells are written "XxY"; the obstacle and necessary lists
 * are separated by '|', the path by ','. Each getter parses its string again on every access.
 * RemoteLevelCollection groups the levels into six arrays, w1 to w6.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class RemoteLevel{
    public int i;//id
    public int w;//width
    public int h;//height
    public string o;//obstacles
    public string b0;//block1
    public string b1;//block2
    public string b2;//block3
    public string b3;//block4
    public string b4;//block5
    public string path;//paths
    public string e;//endPoint
    public string s;//startPoint
    public string n;//necessaries

    public int remoteID{
        get{
            return i;
        }
    }
    
    public int width{
        get{
            return w;
        }
    }
    public int height{
        get{
            return h;
        }
    }
    public List<Vector2Int> obstacles{
        get{
            List<Vector2Int> result = new List<Vector2Int>();

            // An empty string yields an empty list rather than a parse.
            if(o==""){
                return result;
            }
            else{
                // For example "1x2|3x0" becomes (1,2) and (3,0).
                foreach(var obstacle in o.Split('|')){
                    string[] position = obstacle.Split('x');
                    Vector2Int item = new Vector2Int(int.Parse(position[0]),int.Parse(position[1]));
                    result.Add(item);
                }
                return result;
            }
            
        }
    }
    public List<Vector2Int> necessaries{
        get{
            List<Vector2Int> result = new List<Vector2Int>();

            if(n==""){
                return result;
            }
            else{
                foreach(var necessary in n.Split('|')){
                    string[] position = necessary.Split('x');
                    Vector2Int item = new Vector2Int(int.Parse(position[0]),int.Parse(position[1]));
                    result.Add(item);
                }
                return result;
            }
            
        }
    }
    public List<Vector2Int> paths{
        get{
            List<Vector2Int> result = new List<Vector2Int>();

            if(path==""){
                return result;
            }
            else{
                // Path points are separated by commas, unlike the other lists.
                foreach(var path_1 in path.Split(',')){
                    string[] position = path_1.Split('x');
                    Vector2Int item = new Vector2Int(int.Parse(position[0]),int.Parse(position[1]));
                    result.Add(item);
                }
                return result;
            }
            
        }
    }
    public Vector2Int startPoint{
        get{
            string[] position = s.Split('x');
            Vector2Int result = new Vector2Int(int.Parse(position[0]),int.Parse(position[1]));
            return result;
        }
    }
    public Vector2Int endPoint{
        get{
            string[] position = e.Split('x');
            Vector2Int result = new Vector2Int(int.Parse(position[0]),int.Parse(position[1]));
            return result;
        }
    }
    
    public List<int[,]> GetBlocks(){
        List<int[,]> result = new List<int[,]>();

        for(int i=0; i<5; i++){ //block0 .. block4
            // Reads fields b0 to b4 by name through reflection, so renaming them breaks this
            // lookup.
            string blockLines = (string)this.GetType().GetField("b"+i).GetValue(this);
            if(blockLines=="" || blockLines==null){
                // The first empty or null field ends the loop, so blocks after a gap are ignored.
                break;
            }
            string[] blockColumns = blockLines.Split('|');
            // Rows are separated by '|' and each character is one cell; the column count comes
            // from the first row, so "110|011" gives a 2x3 matrix.
            int[,] block = new int[blockColumns.Length,blockColumns[0].Length];

            int line = 0;
            int column = 0;
            
            
            foreach(var blockColumn in blockColumns){
                blockColumn.ToCharArray();
                column=0;
                foreach( var blockLine in blockColumn){
                    // Each digit becomes its value; a non-digit character yields -1.
                    block[line,column] = (int) char.GetNumericValue(blockLine);
                    
                    column++;
                }
                line++;
            }
            result.Add(block);
        }
        
        

        return result;
    }

    public int[,] GetBoard(){
        // Indexed [x,y], width first; every cell starts at 1, then start becomes 2, end 5,
        // obstacles 0 and necessaries 4, so a later write wins on the same cell.
        int[,] result = new int[width,height];
        for(int i=0; i<width; i++){
            for (int j=0; j<height; j++){
                result[i,j]=1;
            }
        }
        result[startPoint.x,startPoint.y]=2;
        result[endPoint.x,endPoint.y]=5;

        foreach(var obstacle in obstacles){

            result[obstacle.x,obstacle.y]=0;
        }
        foreach(var necessary in necessaries){

            result[necessary.x,necessary.y]=4;
        }
        return result;
    }

    public Level ConvertLevel(){
        //Creating Level

        Level level = new Level();
        level.boardTypes=GetBoard();
        level.remoteID = remoteID;

        Dictionary<int, int[,]> blockGroups_1 = new Dictionary<int, int[,]>();
        int index=0;
        // Keys run from 0 in field order, so key k holds the shape from field bk.
        foreach(var block in GetBlocks()){
            blockGroups_1.Add(index,block);
            index++;
        }

        level.blockGroups = blockGroups_1;
        level.paths = new List<Vector2Int>();
        for (int i=0; i<paths.Count; i++){
            level.paths.Add(paths[i]);
        }

        return level;
    }

}

[Serializable]
public class RemoteLevelCollection{
    public RemoteLevel[] w1;
    public RemoteLevel[] w2;
    public RemoteLevel[] w3;
    public RemoteLevel[] w4;
    public RemoteLevel[] w5;
    public RemoteLevel[] w6;
}
