/*
 * TDecor subclass with no fields; ToString returns the fixed text [TDecorCollider ].
 */
using System;


namespace com.garrarel.dinotrux.decor {

    [Serializable]
    public class TDecorCollider : TDecor {
	
        public override string ToString() {
            return "[TDecorCollider ]";
        }
    }
}
