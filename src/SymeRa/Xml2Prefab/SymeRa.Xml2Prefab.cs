/*
 * Defines plain data holders for the layout system: a RenderTree node linking a RenderContainer to
 * its parent and children, plus shared label, sprite, block-spacing and component-template style
 * records. Only RenderTree has behavior, a recursive text dump of node names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SymeRa.Xml2Prefab
{
    //根据渲染树布局
    public class RenderTree
    {
        public RenderContainer m_node;
        public RenderTree m_parent;
        public List<RenderTree> m_child_list = new List<RenderTree>();

        public string Print(string pre = "")
        {
            string str = pre + m_node.name + "\n";
            if (m_child_list != null)
            {
                foreach (RenderTree tree in m_child_list)
                {
                    // The outer prefix lands only on the first line of the child's text, but the
                    // child's own lines carry its pre twice, so each depth is indented four spaces
                    // more than its parent: root 0, child 4, grandchild 8.
                    str += pre + "  " + tree.Print(pre + "  ");
                }
            }
            return str;
        }
    }

    //共享的字体样式
    public class LYLabelStyleInfo
    {
        public string styleId;
        public string fontName;
        public int fontSize;
        public FontStyle fontStyle;
        public string color;
        public bool gradient;
        public string upColor;
        public string downColor;
        public UILabel.Effect effectStyle;
        public Vector2 effectDistance;
        public string effectColor;
        public int spacingX;
        public int spacingY;
    }

    //共享的图片样式,二级就近原则
    public class LYSpriteStyleInfo
    {
        public string spriteName;
        public UIBasicSprite.Type type;
        public string advancedParam;
        public int left;
        public int right;
        public int top;
        public int bottom;

        //为了方便分类，加入该变量，标识图片属于那种ui分类，以后适配用
        public string belong_type;
    }

    //为了方便布局，定义的块间距
    public class LYBlockSpacingInfo
    {
        public string upId;
        public string downId;
        public float spacing;
    }

    //为了方便嵌套定义控件模版，而新加的配置
    public class LYComponentInfo
    {
        public string componentName;
        public string styleName;
        public int width;
        public int height;
    }
}
