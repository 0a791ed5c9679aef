/*
 * An ArrayList subtype with no added members; XMLNode casts its child lists to it.
 */
using System.Collections;

public class XMLNodeList : ArrayList {
}
