using UnityEngine;

/// <summary>
/// Breakable prop whose HP, mass, collision damage and score come from its material and sprite
/// area.
/// </summary>
public class DestructibleScenery : DestructibleBase
{
    public enum MaterialType 
    {
        WOOD,
        METAL,
        CONCRETE
    };

    private class MaterialDef
    {
        public MaterialType	material;
        public int			score;
        public float		maxHP;
        public float		massPerSqUnit;
        public float		collisionDamagePerSqUnit;

        public MaterialDef(MaterialType mat, int points, float hp, float mass, float collisionDamage)
        {
            score		= points;
            material	= mat;
            maxHP		= hp;

            // Don't scale properties based off of size; more hit points doesn't mean you'll need more of them
            massPerSqUnit				= mass;
            collisionDamagePerSqUnit	= collisionDamage;
        }
    }

    static MaterialDef[] _MaterialDefs = null;

    public MaterialType SceneryType;
    public GameObject	DeathVFX;
    public Sprite		lightDamage;
    public Sprite		heavyDamage;
    public AudioPool	BreakSound;
    static bool         _staticInit = false;

    void Awake()
    {
        // _staticInit is never set, so the table is rebuilt on every Awake.
        if(!_staticInit)
        {
            _MaterialDefs			= new MaterialDef[3];
            _MaterialDefs[0]		= new MaterialDef(MaterialType.WOOD, 10, 60, 1f, 5f);
            _MaterialDefs[1]		= new MaterialDef(MaterialType.METAL, 100, 1000, 2f, 5f);
            _MaterialDefs[2]		= new MaterialDef(MaterialType.CONCRETE, 50, 250, 4f, 5f);
        }

        Rigidbody2D		rb2d = gameObject.GetComponent<Rigidbody2D>();

        // Grab our two important metrics in the kingdom of the given shape
        float		width		= GetComponent<Renderer>().bounds.size.x;
        float		height		= GetComponent<Renderer>().bounds.size.y;
        // Area from renderer bounds, so rotation and scale change the derived mass, damage and
        // score.
        float		area		= width * height;

        // Lookup our material definition
        MaterialDef		matDef = null;
        for(int matDefIndex = 0; matDefIndex < _MaterialDefs.Length; matDefIndex++)
        {
            if(SceneryType == _MaterialDefs[matDefIndex].material)
            {
                matDef = _MaterialDefs[matDefIndex];
                break;
            }
        }

        if(matDef == null)
        {
            Debug.LogError("Material definition not set up for " + SceneryType.ToString());
        }

        // Apply it
        MaxHP					= matDef.maxHP;
        CollisionDamage			= matDef.collisionDamagePerSqUnit * area;
        rb2d.mass				= matDef.massPerSqUnit * area;

        // Apply our unit size to it's score value to arrive at a final value
        Score = (int) (matDef.score * area);

        // Enforce 10 points range
        Score = Mathf.Max(Score, 10);
        Score = (Score / 10) * 10;

        // Default id is parsed as an integer, so "01" gives the first faction just like "1".
        string		areaId = "01";
        if(UIController.GetInstance() != null)
        {
            areaId = UIController.GetInstance().GetAreaId();
        }

        Faction.Type faction = Faction.GetFactionFromId(areaId);
        Color	factionTint = Faction.GetPropTint(faction);
        GetComponent<SpriteRenderer>().color = factionTint;
    }

    void Update()
    {
        // Scenery that gets to the edge of the world tiles is just immediately removed
        // This gets around the issue of it flying out there and hurting somehow
        if(GameLogic.GetInstance() != null)
        {

            // Uses StartPoint/EndPoint rather than the enemy boundaries, with no tolerance.
            if(transform.position.x > GameLogic.GetInstance().EndPoint.x || transform.position.x < GameLogic.GetInstance().StartPoint.x)
            {
                Explode();	
            }
        }

        OnUpdate();
    }

    /// <summary>
    /// Sound only plays when a DeathVFX is set.
    /// </summary>
    public void Explode()
    {
        if(DeathVFX != null)
        {
            GameObject go = ObjectPool.GetInstance().GetObjectForType(DeathVFX.name, false);
            go.transform.position = transform.position;
            VFXUtils.PlayFVX(go);

            if(BreakSound != null)
            {
                BreakSound.PlayRandomClip(0.8f);
            }
        }

        Kill();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        DestructibleBase	targetDestr = collision.gameObject.GetComponent<DestructibleBase>();
        if(targetDestr != null)
        {
            // Unlike enemies, scenery ignores ground hits and has no hang-time multiplier.
            float dmg = targetDestr.CollisionDamage * collision.relativeVelocity.magnitude;
            _hp -= dmg;

            if(!Indestructible)
            {
                if(_hp <= 0)
                {
                    // we've been reduced to 0 health by this motion; handle death
                    if(targetDestr.chainIndex > chainIndex)
                    {
                        chainIndex = targetDestr.chainIndex;
                    }
                    Explode();
                }
                else if(_hp <= MaxHP / 3)
                {
                    // we've taken more than 2/3 damage; heavy damaged visual du-jour
                    if(_state != State.HEAVYDAMAGE)
                    {
                        _state = State.HEAVYDAMAGE;
                        if(heavyDamage != null)
                        {
                            gameObject.GetComponent<SpriteRenderer>().sprite = heavyDamage;
                        }
                    }
                }
                else if(_hp <= (MaxHP * 2 / 3) && _state != State.LIGHTDAMAGE)
                {
                    // we've taken >1/3 and <=2/3 damage so lite damage
                    _state = State.LIGHTDAMAGE;
                    if(lightDamage != null)
                    {
                        gameObject.GetComponent<SpriteRenderer>().sprite = lightDamage;
                    }
                }
            }
        }
    }
}
