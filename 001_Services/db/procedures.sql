-- Los procedimientos almacenados que llama la API, como funciones de PostgreSQL (ver shared: procedures.md).
-- Cada parámetro llega como texto y puede faltar (DEFAULT NULL); "" cuenta como no dado.
-- Cada columna devuelta es texto, con el nombre de la propiedad de la clase que la lee.

-- Catálogo público (BasicDataController)

CREATE FUNCTION get_paises()
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT id_pais::text, nombre FROM pais ORDER BY id_pais
$$;

CREATE FUNCTION mp_get_tipo_normas(idpais text DEFAULT NULL)
RETURNS TABLE ("IDTipoNorma" text, "IDPais" text, "TipoNorma" text) LANGUAGE sql AS $$
    SELECT id_tipo_norma::text, id_pais::text, nombre FROM tipo_norma
    WHERE id_pais = NULLIF(idpais, '')::int ORDER BY id_tipo_norma
$$;

CREATE FUNCTION mp_get_alcances(idpais text DEFAULT NULL)
RETURNS TABLE ("IDAlcance" text, "IDPais" text, "Alcance" text, "Nivel" text) LANGUAGE sql AS $$
    SELECT id_alcance::text, id_pais::text, nombre, nivel::text FROM alcance
    WHERE id_pais = NULLIF(idpais, '')::int ORDER BY nivel
$$;

-- Niveles por nombre: en un país de 4 niveles, 2 = región, 3 = provincia, 4 = municipio;
-- en uno de 3 niveles, 2 = provincia, 3 = municipio.
CREATE FUNCTION get_level_2(nombrepais text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT r.id_region::text, r.nombre FROM region r JOIN pais p USING (id_pais)
    WHERE p.nombre = nombrepais AND p.niveles = 4
    UNION ALL
    SELECT v.id_provincia::text, v.nombre FROM provincia v JOIN pais p USING (id_pais)
    WHERE p.nombre = nombrepais AND p.niveles = 3
    ORDER BY 2
$$;

CREATE FUNCTION get_level_3(nombrepais text DEFAULT NULL, nombrelevel2 text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT v.id_provincia::text, v.nombre FROM provincia v JOIN region r USING (id_region) JOIN pais p ON p.id_pais = v.id_pais
    WHERE p.nombre = nombrepais AND p.niveles = 4 AND r.nombre = nombrelevel2
    UNION ALL
    SELECT m.id_municipio::text, m.nombre FROM municipio m JOIN provincia v USING (id_provincia) JOIN pais p ON p.id_pais = m.id_pais
    WHERE p.nombre = nombrepais AND p.niveles = 3 AND v.nombre = nombrelevel2
    ORDER BY 2
$$;

CREATE FUNCTION get_level_4(nombrepais text DEFAULT NULL, nombrelevel2 text DEFAULT NULL, nombrelevel3 text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT m.id_municipio::text, m.nombre
    FROM municipio m JOIN provincia v USING (id_provincia) JOIN region r USING (id_region) JOIN pais p ON p.id_pais = m.id_pais
    WHERE p.nombre = nombrepais AND p.niveles = 4 AND r.nombre = nombrelevel2 AND v.nombre = nombrelevel3
    ORDER BY 2
$$;

CREATE FUNCTION mp_get_organismos(idalcance text DEFAULT NULL, idpais text DEFAULT NULL, idregion text DEFAULT NULL,
                                  idprovincia text DEFAULT NULL, idmunicipio text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text, "Abreviatura" text, "Region" text, "Provincia" text, "Municipio" text,
               "Alcance" text, "Nivel" text) LANGUAGE sql AS $$
    SELECT o.id_organismo::text, o.nombre, o.abreviatura, r.nombre, v.nombre, m.nombre, a.nombre, a.nivel::text
    FROM organismo o
    JOIN alcance a USING (id_alcance)
    LEFT JOIN region r ON r.id_region = o.id_region
    LEFT JOIN provincia v ON v.id_provincia = o.id_provincia
    LEFT JOIN municipio m ON m.id_municipio = o.id_municipio
    WHERE o.id_alcance = NULLIF(idalcance, '')::int
      AND (NULLIF(idpais, '') IS NULL OR o.id_pais = idpais::int)
      AND (NULLIF(idregion, '') IS NULL OR o.id_region = idregion::int)
      AND (NULLIF(idprovincia, '') IS NULL OR o.id_provincia = idprovincia::int)
      AND (NULLIF(idmunicipio, '') IS NULL OR o.id_municipio = idmunicipio::int)
    ORDER BY o.nombre
$$;

-- Países y niveles (PaisController, LevelController)

CREATE FUNCTION mp_get_pais(idpais text DEFAULT NULL)
RETURNS TABLE ("IDPais" text, "Pais" text, "NombreCompleto" text, "Niveles" text, "Nivel2" text, "Nivel3" text,
               "Nivel4" text, "Nivel2P" text, "Nivel3P" text, "Nivel4P" text) LANGUAGE sql AS $$
    SELECT id_pais::text, nombre, nombre_completo, niveles::text, nivel2, nivel3, nivel4, nivel2p, nivel3p, nivel4p
    FROM pais WHERE id_pais::text = idpais
$$;

-- Los filtros de búsqueda de países; Nivel2..Nivel4P llegan si el cliente los manda, y no filtran.
CREATE FUNCTION mp_get_paises_filtro(idpais text, pais text, nombrecompleto text, niveles text)
RETURNS SETOF pais LANGUAGE sql AS $$
    SELECT * FROM pais p
    WHERE (NULLIF($1, '') IS NULL OR p.id_pais::text = $1)
      AND (NULLIF($2, '') IS NULL OR p.nombre ILIKE '%' || $2 || '%')
      AND (NULLIF($3, '') IS NULL OR p.nombre_completo ILIKE '%' || $3 || '%')
      AND (COALESCE(NULLIF($4, ''), '0') = '0' OR p.niveles = $4::int)
$$;

CREATE FUNCTION mp_get_paises(idpais text DEFAULT NULL, pais text DEFAULT NULL, nombrecompleto text DEFAULT NULL,
                              niveles text DEFAULT NULL, nivel2 text DEFAULT NULL, nivel3 text DEFAULT NULL,
                              nivel4 text DEFAULT NULL, nivel2p text DEFAULT NULL, nivel3p text DEFAULT NULL,
                              nivel4p text DEFAULT NULL, pagina text DEFAULT '1', paginaresultados text DEFAULT '10')
RETURNS TABLE ("IDPais" text, "Pais" text, "NombreCompleto" text, "Niveles" text, "Nivel2" text, "Nivel3" text,
               "Nivel4" text, "Nivel2P" text, "Nivel3P" text, "Nivel4P" text) LANGUAGE sql AS $$
    SELECT f.id_pais::text, f.nombre, f.nombre_completo, f.niveles::text, f.nivel2, f.nivel3, f.nivel4, f.nivel2p, f.nivel3p, f.nivel4p
    FROM mp_get_paises_filtro(idpais, pais, nombrecompleto, niveles) f
    ORDER BY f.id_pais
    LIMIT paginaresultados::int OFFSET (pagina::int - 1) * paginaresultados::int
$$;

CREATE FUNCTION mp_get_paises_count(idpais text DEFAULT NULL, pais text DEFAULT NULL, nombrecompleto text DEFAULT NULL,
                                    niveles text DEFAULT NULL, nivel2 text DEFAULT NULL, nivel3 text DEFAULT NULL,
                                    nivel4 text DEFAULT NULL, nivel2p text DEFAULT NULL, nivel3p text DEFAULT NULL,
                                    nivel4p text DEFAULT NULL, pagina text DEFAULT NULL, paginaresultados text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM mp_get_paises_filtro(idpais, pais, nombrecompleto, niveles)
$$;

-- Niveles por id (0 = todos en el nivel 2).
CREATE FUNCTION mp_get_level_2(idpais text DEFAULT NULL, idnivel2 text DEFAULT '0')
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT r.id_region::text, r.nombre FROM region r JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 4 AND (idnivel2 = '0' OR r.id_region::text = idnivel2)
    UNION ALL
    SELECT v.id_provincia::text, v.nombre FROM provincia v JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 3 AND (idnivel2 = '0' OR v.id_provincia::text = idnivel2)
    ORDER BY 2
$$;

CREATE FUNCTION mp_get_level_3(idpais text DEFAULT NULL, idnivel2 text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT v.id_provincia::text, v.nombre FROM provincia v JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 4 AND v.id_region::text = idnivel2
    UNION ALL
    SELECT m.id_municipio::text, m.nombre FROM municipio m JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 3 AND m.id_provincia::text = idnivel2
    ORDER BY 2
$$;

CREATE FUNCTION mp_get_level_4(idpais text DEFAULT NULL, idnivel3 text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT m.id_municipio::text, m.nombre FROM municipio m JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 4 AND m.id_provincia::text = idnivel3
    ORDER BY 2
$$;

CREATE FUNCTION mp_find_one_level_3(idpais text DEFAULT NULL, idnivel3 text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT v.id_provincia::text, v.nombre FROM provincia v JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 4 AND v.id_provincia::text = idnivel3
    UNION ALL
    SELECT m.id_municipio::text, m.nombre FROM municipio m JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 3 AND m.id_municipio::text = idnivel3
$$;

CREATE FUNCTION mp_find_one_level_4(idpais text DEFAULT NULL, idnivel4 text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Nombre" text) LANGUAGE sql AS $$
    SELECT m.id_municipio::text, m.nombre FROM municipio m JOIN pais p USING (id_pais)
    WHERE p.id_pais::text = idpais AND p.niveles = 4 AND m.id_municipio::text = idnivel4
$$;

-- Usuarios, acceso y plan (WHMCSController, ApiControllerBase.auth). El usuario es el id de cliente de
-- facturación (id_usuario); el token trae su uuid.

CREATE FUNCTION mp_create_user_matrices(user_id text DEFAULT NULL, email text DEFAULT NULL, first_name text DEFAULT NULL,
                                        last_name text DEFAULT NULL, uuid text DEFAULT NULL)
RETURNS TABLE ("Id" text, "Status" text) LANGUAGE sql AS $$
    INSERT INTO usuario (uuid, user_id, email, nombres, apellido)
    VALUES ($5, NULLIF($1, ''), $2, $3, $4)
    ON CONFLICT (uuid) DO UPDATE SET user_id = EXCLUDED.user_id, email = EXCLUDED.email,
        nombres = EXCLUDED.nombres, apellido = EXCLUDED.apellido
    RETURNING usuario.uuid, 'OK'
$$;

CREATE FUNCTION mp_get_id_usuario_externo(uuid text DEFAULT NULL)
RETURNS TABLE ("Id" text) LANGUAGE sql AS $$
    SELECT u.id_usuario FROM usuario u WHERE u.uuid = $1 AND u.id_usuario IS NOT NULL
$$;

CREATE FUNCTION mp_put_usuario_externo(uuid text DEFAULT NULL, id text DEFAULT NULL, email text DEFAULT NULL)
RETURNS TABLE ("Id" text) LANGUAGE sql AS $$
    INSERT INTO usuario (uuid, id_usuario, email) VALUES ($1, $2, $3)
    ON CONFLICT (uuid) DO UPDATE SET id_usuario = EXCLUDED.id_usuario, email = COALESCE(usuario.email, EXCLUDED.email)
    RETURNING usuario.id_usuario
$$;

CREATE FUNCTION mp_set_user_country("user" text DEFAULT NULL, pais text DEFAULT NULL, debaja text DEFAULT '0',
                                    idpais text DEFAULT '0')
RETURNS TABLE ("Status" text, "IDUsuarioPais" text, "Error" text) LANGUAGE plpgsql AS $$
DECLARE
    v_pais int;
    v_id int;
BEGIN
    SELECT p.id_pais INTO v_pais FROM pais p
    WHERE p.id_pais::text = mp_set_user_country.idpais OR p.nombre = mp_set_user_country.pais;
    IF v_pais IS NULL THEN
        RETURN QUERY SELECT NULL::text, NULL::text, 'unknown country'::text;
        RETURN;
    END IF;
    INSERT INTO usuario_pais AS up (id_usuario, id_pais, de_baja) VALUES ("user", v_pais, debaja = '1')
    ON CONFLICT (id_usuario, id_pais) DO UPDATE SET de_baja = EXCLUDED.de_baja
    RETURNING up.id_usuario_pais INTO v_id;
    RETURN QUERY SELECT CASE WHEN debaja = '1' THEN 'inactive' ELSE 'active' END, v_id::text, NULL::text;
END
$$;

CREATE FUNCTION mp_get_user_country("user" text DEFAULT NULL)
RETURNS TABLE ("IDPais" text, "IDUsuarioPais" text, "Pais" text, "DeBaja" boolean) LANGUAGE sql AS $$
    SELECT up.id_pais::text, up.id_usuario_pais::text, p.nombre, up.de_baja
    FROM usuario_pais up JOIN pais p USING (id_pais)
    WHERE up.id_usuario = $1 ORDER BY up.id_usuario_pais
$$;

CREATE FUNCTION mp_get_user_status(uuid text DEFAULT NULL)
RETURNS TABLE ("Status" text) LANGUAGE sql AS $$
    SELECT CASE WHEN EXISTS (
        SELECT 1 FROM usuario u JOIN usuario_pais up USING (id_usuario)
        WHERE u.uuid = $1 AND NOT u.de_baja AND NOT up.de_baja
    ) THEN 'active' ELSE 'inactive' END
$$;

CREATE FUNCTION mp_get_user_pais(idusuariopais text DEFAULT NULL)
RETURNS TABLE ("IDUsuarioPais" text, "IDPais" text, "IDUsuario" text, "DeBaja" boolean) LANGUAGE sql AS $$
    SELECT up.id_usuario_pais::text, up.id_pais::text, up.id_usuario, up.de_baja
    FROM usuario_pais up WHERE up.id_usuario_pais::text = $1
$$;

CREATE FUNCTION mp_get_user_by_subject(subject text DEFAULT NULL)
RETURNS TABLE ("IDUsuario" text, "Nombres" text, "Apellido" text, "Mail" text, "DeBaja" boolean) LANGUAGE sql AS $$
    SELECT u.id_usuario, u.nombres, u.apellido, u.email, u.de_baja FROM usuario u WHERE u.uuid = $1
$$;

-- Cuántas matrices y municipios de planta tiene el usuario en ese país.
CREATE FUNCTION mp_get_user_plan_status(userid text DEFAULT NULL, country text DEFAULT NULL)
RETURNS TABLE ("MatrizUsed" text, "MunicipioUsed" text) LANGUAGE sql AS $$
    WITH plantas AS (
        SELECT pl.id_planta FROM planta pl
        JOIN empresa e USING (id_empresa)
        JOIN usuario_pais up USING (id_usuario_pais)
        JOIN pais p ON p.id_pais = up.id_pais
        WHERE up.id_usuario = $1 AND p.nombre = $2 AND NOT pl.eliminado AND NOT e.eliminado
    )
    SELECT (SELECT count(*) FROM matriz m WHERE NOT m.eliminado AND m.id_planta IN (SELECT id_planta FROM plantas))::text,
           (SELECT count(*) FROM planta_municipio pm WHERE pm.id_planta IN (SELECT id_planta FROM plantas))::text
$$;

-- Empresas y plantas (EmpresaController, PlantaController, AlcanceController). User es el uuid del token:
-- cada uno ve y cambia solo las empresas de sus países.

CREATE FUNCTION mp_empresas_de(uuid text)
RETURNS SETOF empresa LANGUAGE sql AS $$
    SELECT e.* FROM empresa e
    JOIN usuario_pais up USING (id_usuario_pais)
    JOIN usuario u ON u.id_usuario = up.id_usuario
    WHERE u.uuid = $1 AND NOT e.eliminado AND NOT up.de_baja
$$;

CREATE FUNCTION mp_plantas_de(uuid text)
RETURNS SETOF planta LANGUAGE sql AS $$
    SELECT p.* FROM planta p JOIN mp_empresas_de($1) e USING (id_empresa) WHERE NOT p.eliminado
$$;

CREATE FUNCTION mp_empresas_filtro(uuid text, idempresa text, empresa text)
RETURNS SETOF empresa LANGUAGE sql AS $$
    SELECT e.* FROM mp_empresas_de($1) e
    WHERE (NULLIF($2, '') IS NULL OR e.id_empresa::text = $2) AND (NULLIF($3, '') IS NULL OR e.nombre ILIKE '%' || $3 || '%')
$$;

CREATE FUNCTION mp_get_empresas("user" text DEFAULT NULL, idempresa text DEFAULT NULL, empresa text DEFAULT NULL,
                                pagina text DEFAULT '1', paginaresultados text DEFAULT '10')
RETURNS TABLE ("IDEmpresa" text, "Empresa" text, "IDUsuarioPais" text, "Logo" text) LANGUAGE sql AS $$
    SELECT e.id_empresa::text, e.nombre, e.id_usuario_pais::text, e.logo FROM mp_empresas_filtro($1, $2, $3) e
    ORDER BY e.id_empresa
    LIMIT $5::int OFFSET ($4::int - 1) * $5::int
$$;

CREATE FUNCTION mp_get_empresas_count("user" text DEFAULT NULL, idempresa text DEFAULT NULL, empresa text DEFAULT NULL,
                                      pagina text DEFAULT NULL, paginaresultados text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM mp_empresas_filtro($1, $2, $3)
$$;

CREATE FUNCTION mp_get_empresa(idempresa text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDEmpresa" text, "Empresa" text, "IDUsuarioPais" text, "Logo" text) LANGUAGE sql AS $$
    SELECT e.id_empresa::text, e.nombre, e.id_usuario_pais::text, e.logo FROM mp_empresas_de($2) e WHERE e.id_empresa::text = $1
$$;

-- La empresa nueva queda en el primer país activo del usuario.
CREATE FUNCTION mp_create_empresa(empresa text DEFAULT NULL, "user" text DEFAULT NULL, logo text DEFAULT '')
RETURNS TABLE ("IDEmpresa" text, "Empresa" text, "IDUsuarioPais" text, "Logo" text) LANGUAGE sql AS $$
    INSERT INTO empresa AS e (id_usuario_pais, nombre, logo)
    SELECT up.id_usuario_pais, $1, COALESCE($3, '')
    FROM usuario_pais up JOIN usuario u USING (id_usuario)
    WHERE u.uuid = $2 AND NOT up.de_baja
    ORDER BY up.id_usuario_pais LIMIT 1
    RETURNING e.id_empresa::text, e.nombre, e.id_usuario_pais::text, e.logo
$$;

CREATE FUNCTION mp_update_empresa(idempresa text DEFAULT NULL, empresa text DEFAULT NULL, logo text DEFAULT NULL)
RETURNS TABLE ("IDEmpresa" text, "Empresa" text, "IDUsuarioPais" text, "Logo" text) LANGUAGE sql AS $$
    UPDATE empresa e SET nombre = COALESCE(NULLIF($2, ''), e.nombre), logo = COALESCE($3, e.logo)
    WHERE e.id_empresa::text = $1 AND NOT e.eliminado
    RETURNING e.id_empresa::text, e.nombre, e.id_usuario_pais::text, e.logo
$$;

-- Sin fila: borrada.
CREATE FUNCTION mp_delete_empresa(idempresa text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDEmpresa" text) LANGUAGE sql AS $$
    WITH borrada AS (
        UPDATE empresa e SET eliminado = true WHERE e.id_empresa IN (SELECT id_empresa FROM mp_empresas_de($2)) AND e.id_empresa::text = $1
        RETURNING e.id_empresa
    )
    SELECT $1 WHERE NOT EXISTS (SELECT 1 FROM borrada)
$$;

CREATE FUNCTION mp_plantas_filtro(idplanta text, idempresa text, planta text, direccion text, uuid text)
RETURNS SETOF planta LANGUAGE sql AS $$
    SELECT p.* FROM mp_plantas_de($5) p
    WHERE (NULLIF($1, '') IS NULL OR p.id_planta::text = $1) AND (NULLIF($2, '') IS NULL OR p.id_empresa::text = $2)
      AND (NULLIF($3, '') IS NULL OR p.nombre ILIKE '%' || $3 || '%') AND (NULLIF($4, '') IS NULL OR p.direccion ILIKE '%' || $4 || '%')
$$;

CREATE FUNCTION mp_get_plantas(idplanta text DEFAULT NULL, idempresa text DEFAULT NULL, planta text DEFAULT NULL,
                               direccion text DEFAULT NULL, "user" text DEFAULT NULL, pagina text DEFAULT '1',
                               paginaresultados text DEFAULT '10')
RETURNS TABLE ("IDPlanta" text, "IDEmpresa" text, "Planta" text, "Direccion" text) LANGUAGE sql AS $$
    SELECT p.id_planta::text, p.id_empresa::text, p.nombre, p.direccion FROM mp_plantas_filtro($1, $2, $3, $4, $5) p
    ORDER BY p.id_planta
    LIMIT $7::int OFFSET ($6::int - 1) * $7::int
$$;

CREATE FUNCTION mp_get_plantas_count(idplanta text DEFAULT NULL, idempresa text DEFAULT NULL, planta text DEFAULT NULL,
                                     direccion text DEFAULT NULL, "user" text DEFAULT NULL, pagina text DEFAULT NULL,
                                     paginaresultados text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM mp_plantas_filtro($1, $2, $3, $4, $5)
$$;

CREATE FUNCTION mp_get_planta(idplanta text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDPlanta" text, "IDEmpresa" text, "Planta" text, "Direccion" text) LANGUAGE sql AS $$
    SELECT p.id_planta::text, p.id_empresa::text, p.nombre, p.direccion FROM mp_plantas_de($2) p WHERE p.id_planta::text = $1
$$;

CREATE FUNCTION mp_create_planta(idempresa text DEFAULT NULL, planta text DEFAULT NULL, direccion text DEFAULT NULL,
                                 "user" text DEFAULT NULL)
RETURNS TABLE ("IDPlanta" text, "IDEmpresa" text, "Planta" text, "Direccion" text) LANGUAGE sql AS $$
    INSERT INTO planta AS p (id_empresa, nombre, direccion)
    SELECT e.id_empresa, $2, $3 FROM mp_empresas_de($4) e WHERE e.id_empresa::text = $1
    RETURNING p.id_planta::text, p.id_empresa::text, p.nombre, p.direccion
$$;

CREATE FUNCTION mp_update_planta(idplanta text DEFAULT NULL, planta text DEFAULT NULL, direccion text DEFAULT NULL,
                                 "user" text DEFAULT NULL)
RETURNS TABLE ("IDPlanta" text, "IDEmpresa" text, "Planta" text, "Direccion" text) LANGUAGE sql AS $$
    UPDATE planta p SET nombre = COALESCE(NULLIF($2, ''), p.nombre), direccion = COALESCE(NULLIF($3, ''), p.direccion)
    WHERE p.id_planta IN (SELECT id_planta FROM mp_plantas_de($4)) AND p.id_planta::text = $1
    RETURNING p.id_planta::text, p.id_empresa::text, p.nombre, p.direccion
$$;

-- Sin fila: borrada.
CREATE FUNCTION mp_delete_planta(idplanta text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDPlanta" text) LANGUAGE sql AS $$
    WITH borrada AS (
        UPDATE planta p SET eliminado = true WHERE p.id_planta IN (SELECT id_planta FROM mp_plantas_de($2)) AND p.id_planta::text = $1
        RETURNING p.id_planta
    )
    SELECT $1 WHERE NOT EXISTS (SELECT 1 FROM borrada)
$$;

-- Un municipio de la planta: del mismo país que la empresa, y una sola vez.
CREATE FUNCTION mp_set_planta_municipio(idmunicipio text DEFAULT NULL, idplanta text DEFAULT NULL)
RETURNS TABLE ("IDPlantaMunicipio" text, "IDPlanta" text, "IDMunicipio" text, "Error" text) LANGUAGE plpgsql AS $$
DECLARE
    v_id int;
BEGIN
    IF NOT EXISTS (
        SELECT 1 FROM planta p JOIN empresa e USING (id_empresa) JOIN usuario_pais up USING (id_usuario_pais)
        JOIN municipio m ON m.id_pais = up.id_pais
        WHERE p.id_planta::text = idplanta AND m.id_municipio::text = idmunicipio
    ) THEN
        RETURN QUERY SELECT NULL::text, NULL::text, NULL::text, 'invalid municipio'::text;
        RETURN;
    END IF;
    INSERT INTO planta_municipio (id_planta, id_municipio) VALUES (idplanta::int, idmunicipio::int)
    ON CONFLICT DO NOTHING RETURNING id_planta_municipio INTO v_id;
    IF v_id IS NULL THEN
        RETURN QUERY SELECT NULL::text, NULL::text, NULL::text, 'already exists'::text;
        RETURN;
    END IF;
    RETURN QUERY SELECT v_id::text, idplanta, idmunicipio, NULL::text;
END
$$;

-- Los municipios de las plantas, con sus nombres (país de 3 niveles: sin región).
CREATE FUNCTION mp_planta_municipios()
RETURNS TABLE ("Municipio" text, "Provincia" text, "Region" text, "Planta" text, "Empresa" text,
               "IDPlantaMunicipio" text, "IDPlanta" text, "IDMunicipio" text, "IDRegion" text, "IDProvincia" text,
               "IDPais" text, id_usuario_pais int) LANGUAGE sql AS $$
    SELECT m.nombre, v.nombre, r.nombre, p.nombre, e.nombre, pm.id_planta_municipio::text, p.id_planta::text,
           m.id_municipio::text, r.id_region::text, v.id_provincia::text, m.id_pais::text, e.id_usuario_pais
    FROM planta_municipio pm
    JOIN planta p USING (id_planta)
    JOIN empresa e USING (id_empresa)
    JOIN municipio m USING (id_municipio)
    JOIN provincia v USING (id_provincia)
    LEFT JOIN region r ON r.id_region = v.id_region
    WHERE NOT p.eliminado AND NOT e.eliminado
    ORDER BY pm.id_planta_municipio
$$;

CREATE FUNCTION mp_find_planta_muni(idplantamunicipio text DEFAULT NULL)
RETURNS TABLE ("Municipio" text, "Provincia" text, "Region" text, "Planta" text, "Empresa" text,
               "IDPlantaMunicipio" text, "IDPlanta" text, "IDMunicipio" text, "IDRegion" text, "IDProvincia" text,
               "IDPais" text) LANGUAGE sql AS $$
    SELECT a."Municipio", a."Provincia", a."Region", a."Planta", a."Empresa", a."IDPlantaMunicipio", a."IDPlanta",
           a."IDMunicipio", a."IDRegion", a."IDProvincia", a."IDPais"
    FROM mp_planta_municipios() a WHERE a."IDPlantaMunicipio" = $1
$$;

-- IDPlanta 0: todas las plantas del usuario-país.
CREATE FUNCTION mp_get_alcance(idusuariopais text DEFAULT NULL, idplanta text DEFAULT '0')
RETURNS TABLE ("Municipio" text, "Provincia" text, "Region" text, "Planta" text, "Empresa" text,
               "IDPlantaMunicipio" text, "IDPlanta" text, "IDMunicipio" text, "IDRegion" text, "IDProvincia" text,
               "IDPais" text) LANGUAGE sql AS $$
    SELECT a."Municipio", a."Provincia", a."Region", a."Planta", a."Empresa", a."IDPlantaMunicipio", a."IDPlanta",
           a."IDMunicipio", a."IDRegion", a."IDProvincia", a."IDPais"
    FROM mp_planta_municipios() a WHERE a.id_usuario_pais::text = $1 AND ($2 = '0' OR a."IDPlanta" = $2)
$$;

-- Matrices y temas (MatrizController, TemasController, PlantaTemasController)

CREATE FUNCTION mp_get_tipo_matriz(pagina text DEFAULT '1', paginaresultados text DEFAULT '10')
RETURNS TABLE ("IDTipo" text, "TipoMatriz" text, "Orden" text, "ValorVisualizacion" text) LANGUAGE sql AS $$
    SELECT id_tipo::text, nombre, orden::text, valor_visualizacion::text FROM tipo_matriz
    ORDER BY orden LIMIT $2::int OFFSET ($1::int - 1) * $2::int
$$;

CREATE FUNCTION mp_get_tipo_matriz_count(pagina text DEFAULT NULL, paginaresultados text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM tipo_matriz
$$;

CREATE FUNCTION mp_matrices_de(uuid text)
RETURNS SETOF matriz LANGUAGE sql AS $$
    SELECT m.* FROM matriz m JOIN mp_plantas_de($1) p USING (id_planta) WHERE NOT m.eliminado
$$;

-- Filtros: ids (0 = cualquiera), desde FechaInicio y hasta FechaCierre (MM-dd-yyyy).
CREATE FUNCTION mp_matrices_filtro(idmatriz text, idplanta text, idtipomatriz text, fechainicio text, fechacierre text, uuid text)
RETURNS SETOF matriz LANGUAGE sql AS $$
    SELECT m.* FROM mp_matrices_de($6) m
    WHERE ($1 = '0' OR m.id_matriz::text = $1) AND ($2 = '0' OR m.id_planta::text = $2)
      AND ($3 = '0' OR m.id_tipo_matriz::text = $3)
      AND (NULLIF($4, '') IS NULL OR m.fecha_inicio >= to_timestamp($4, 'MM-DD-YYYY'))
      AND (NULLIF($5, '') IS NULL OR m.fecha_cierre <= to_timestamp($5, 'MM-DD-YYYY'))
$$;

CREATE FUNCTION mp_get_matrices(idmatriz text DEFAULT '0', idplanta text DEFAULT '0', idtipomatriz text DEFAULT '0',
                                fechainicio text DEFAULT NULL, fechacierre text DEFAULT NULL, "user" text DEFAULT NULL,
                                pagina text DEFAULT '1', paginaresultados text DEFAULT '10')
RETURNS TABLE ("IDMatriz" text, "IDPlanta" text, "IDTipoMatriz" text, "FechaInicio" timestamp, "FechaCierre" timestamp) LANGUAGE sql AS $$
    SELECT m.id_matriz::text, m.id_planta::text, m.id_tipo_matriz::text, m.fecha_inicio, m.fecha_cierre
    FROM mp_matrices_filtro($1, $2, $3, $4, $5, $6) m
    ORDER BY m.id_matriz LIMIT $8::int OFFSET ($7::int - 1) * $8::int
$$;

CREATE FUNCTION mp_get_matrices_count(idmatriz text DEFAULT '0', idplanta text DEFAULT '0', idtipomatriz text DEFAULT '0',
                                      fechainicio text DEFAULT NULL, fechacierre text DEFAULT NULL, "user" text DEFAULT NULL,
                                      pagina text DEFAULT NULL, paginaresultados text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM mp_matrices_filtro($1, $2, $3, $4, $5, $6)
$$;

CREATE FUNCTION mp_find_matriz(idmatriz text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDMatriz" text, "IDPlanta" text, "IDTipoMatriz" text, "FechaInicio" timestamp, "FechaCierre" timestamp) LANGUAGE sql AS $$
    SELECT m.id_matriz::text, m.id_planta::text, m.id_tipo_matriz::text, m.fecha_inicio, m.fecha_cierre
    FROM mp_matrices_de($2) m WHERE m.id_matriz::text = $1
$$;

-- Una planta del usuario, y un tipo de matriz una sola vez por planta.
CREATE FUNCTION mp_matriz_error(idmatriz int, idplanta text, idtipomatriz text, uuid text)
RETURNS text LANGUAGE sql AS $$
    SELECT CASE
        WHEN NOT EXISTS (SELECT 1 FROM mp_plantas_de($4) p WHERE p.id_planta::text = $2) THEN 'unable to find "planta" relation'
        WHEN EXISTS (SELECT 1 FROM mp_matrices_de($4) m WHERE m.id_planta::text = $2 AND m.id_tipo_matriz::text = $3
                     AND m.id_matriz IS DISTINCT FROM $1) THEN '"TipoMatriz" already exists in "planta"'
    END
$$;

CREATE FUNCTION mp_create_matriz(idplanta text DEFAULT NULL, idtipomatriz text DEFAULT NULL, fechainicio text DEFAULT NULL,
                                 fechacierre text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDMatriz" text, "IDPlanta" text, "IDTipoMatriz" text, "FechaInicio" timestamp, "FechaCierre" timestamp,
               "Error" text) LANGUAGE plpgsql AS $$
DECLARE
    v_error text := mp_matriz_error(NULL, idplanta, idtipomatriz, "user");
BEGIN
    IF v_error IS NOT NULL THEN
        RETURN QUERY SELECT NULL::text, NULL::text, NULL::text, NULL::timestamp, NULL::timestamp, v_error;
        RETURN;
    END IF;
    RETURN QUERY
    INSERT INTO matriz AS m (id_planta, id_tipo_matriz, fecha_inicio, fecha_cierre)
    VALUES (idplanta::int, idtipomatriz::int, fechainicio::timestamp, fechacierre::timestamp)
    RETURNING m.id_matriz::text, m.id_planta::text, m.id_tipo_matriz::text, m.fecha_inicio, m.fecha_cierre, NULL::text;
END
$$;

CREATE FUNCTION mp_update_matriz(idmatriz text DEFAULT NULL, idplanta text DEFAULT NULL, idtipomatriz text DEFAULT NULL,
                                 fechainicio text DEFAULT NULL, fechacierre text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDMatriz" text, "IDPlanta" text, "IDTipoMatriz" text, "FechaInicio" timestamp, "FechaCierre" timestamp,
               "Error" text) LANGUAGE plpgsql AS $$
DECLARE
    v_error text := mp_matriz_error(idmatriz::int, idplanta, idtipomatriz, "user");
BEGIN
    IF v_error IS NOT NULL THEN
        RETURN QUERY SELECT NULL::text, NULL::text, NULL::text, NULL::timestamp, NULL::timestamp, v_error;
        RETURN;
    END IF;
    RETURN QUERY
    UPDATE matriz AS m SET id_planta = idplanta::int, id_tipo_matriz = idtipomatriz::int,
        fecha_inicio = to_timestamp(fechainicio, 'MM-DD-YYYY'), fecha_cierre = to_timestamp(fechacierre, 'MM-DD-YYYY')
    WHERE m.id_matriz IN (SELECT x.id_matriz FROM mp_matrices_de("user") x) AND m.id_matriz::text = idmatriz
    RETURNING m.id_matriz::text, m.id_planta::text, m.id_tipo_matriz::text, m.fecha_inicio, m.fecha_cierre, NULL::text;
END
$$;

-- Una fila sin Error: borrada.
CREATE FUNCTION mp_delete_matriz(idmatriz text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("Error" text) LANGUAGE sql AS $$
    UPDATE matriz m SET eliminado = true
    WHERE m.id_matriz IN (SELECT x.id_matriz FROM mp_matrices_de($2) x) AND m.id_matriz::text = $1
    RETURNING NULL::text
$$;

CREATE FUNCTION mp_temas_filtro(idpais text, idtipomatriz text, tema text, eliminado text)
RETURNS SETOF tema LANGUAGE sql AS $$
    SELECT t.* FROM tema t
    WHERE t.id_pais::text = $1 AND t.id_tipo_matriz::text = $2 AND (NULLIF($3, '') IS NULL OR t.nombre ILIKE '%' || $3 || '%')
      AND t.eliminado = (COALESCE($4, '0') = '1')
$$;

CREATE FUNCTION mp_get_temas(idpais text DEFAULT NULL, idtipomatriz text DEFAULT NULL, tema text DEFAULT NULL,
                             eliminado text DEFAULT '0', pagina text DEFAULT '1', paginaresultados text DEFAULT '10')
RETURNS TABLE ("IDTema" text, "IDPais" text, "IDTipoMatriz" text, "Tema" text, "Orden" text, "Eliminado" boolean) LANGUAGE sql AS $$
    SELECT t.id_tema::text, t.id_pais::text, t.id_tipo_matriz::text, t.nombre, t.orden::text, t.eliminado
    FROM mp_temas_filtro($1, $2, $3, $4) t
    ORDER BY t.orden LIMIT $6::int OFFSET ($5::int - 1) * $6::int
$$;

CREATE FUNCTION mp_get_temas_count(idpais text DEFAULT NULL, idtipomatriz text DEFAULT NULL, tema text DEFAULT NULL,
                                   eliminado text DEFAULT '0', pagina text DEFAULT NULL, paginaresultados text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM mp_temas_filtro($1, $2, $3, $4)
$$;

CREATE FUNCTION mp_planta_temas_filtro(idplanta text, idtipomatriz text, idmatriz text, eliminado text)
RETURNS TABLE (id_planta_tema int, id_planta int, id_matriz int, id_tema int, id_pais int, id_tipo_matriz int, nombre text,
               orden int, eliminado boolean) LANGUAGE sql AS $$
    SELECT pt.id_planta_tema, pt.id_planta, pt.id_matriz, t.id_tema, t.id_pais, t.id_tipo_matriz, t.nombre, t.orden, pt.eliminado
    FROM planta_tema pt JOIN tema t USING (id_tema)
    WHERE pt.id_planta::text = $1 AND (NULLIF($2, '') IS NULL OR t.id_tipo_matriz::text = $2)
      AND (NULLIF($3, '') IS NULL OR pt.id_matriz::text = $3) AND pt.eliminado = (COALESCE($4, '0') = '1')
$$;

-- Dos llamadores: la búsqueda (por planta; sin IDPlanta en sus filas) y FindOne (IDPlantaTema y User; solo
-- IDPlantaTema, IDPlanta, IDTema e IDMatriz).
CREATE FUNCTION mp_get_planta_temas(idplanta text DEFAULT NULL, idtipomatriz text DEFAULT NULL, idmatriz text DEFAULT NULL,
                                    eliminado text DEFAULT '0', pagina text DEFAULT '1', paginaresultados text DEFAULT '10',
                                    idplantatema text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDPlantaTema" text, "IDPlanta" text, "IDTema" text, "IDPais" text, "IDMatriz" text, "IDTipoMatriz" text,
               "Tema" text, "Orden" text, "Eliminado" boolean) LANGUAGE sql AS $$
    SELECT pt.id_planta_tema::text, NULL, pt.id_tema::text, pt.id_pais::text, pt.id_matriz::text, pt.id_tipo_matriz::text,
           pt.nombre, pt.orden::text, pt.eliminado
    FROM mp_planta_temas_filtro($1, $2, $3, $4) pt
    WHERE $7 IS NULL
    UNION ALL
    (SELECT pt.id_planta_tema::text, pt.id_planta::text, pt.id_tema::text, NULL, pt.id_matriz::text, NULL, NULL, NULL, NULL
    FROM planta_tema pt JOIN mp_plantas_de($8) p USING (id_planta)
    WHERE pt.id_planta_tema::text = $7 AND NOT pt.eliminado)
    ORDER BY 8, 1
    LIMIT $6::int OFFSET ($5::int - 1) * $6::int
$$;

CREATE FUNCTION mp_get_planta_temas_count(idplanta text DEFAULT NULL, idtipomatriz text DEFAULT NULL, idmatriz text DEFAULT NULL,
                                          eliminado text DEFAULT '0', pagina text DEFAULT NULL, paginaresultados text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM mp_planta_temas_filtro($1, $2, $3, $4)
$$;

-- IDTema: un id o varios separados por comas; temas del país y del tipo de la matriz, en una planta del usuario.
CREATE FUNCTION mp_create_planta_temas(idtema text DEFAULT NULL, idplanta text DEFAULT NULL, idmatriz text DEFAULT NULL,
                                       "user" text DEFAULT NULL)
RETURNS TABLE ("Success" text, "Error" text) LANGUAGE plpgsql AS $$
DECLARE
    v_matriz matriz;
    v_pais int;
    v_temas int[];
BEGIN
    SELECT m.* INTO v_matriz FROM mp_matrices_de("user") m WHERE m.id_matriz::text = idmatriz AND m.id_planta::text = idplanta;
    IF v_matriz.id_matriz IS NULL THEN
        RETURN QUERY SELECT '0', 'unable to find "matriz" in "planta"';
        RETURN;
    END IF;
    SELECT up.id_pais INTO v_pais FROM planta p JOIN empresa e USING (id_empresa) JOIN usuario_pais up USING (id_usuario_pais)
    WHERE p.id_planta = v_matriz.id_planta;
    v_temas := ARRAY(SELECT trim(x) FROM unnest(string_to_array(idtema, ',')) x WHERE trim(x) <> '');
    IF cardinality(v_temas) = 0 OR EXISTS (
        SELECT 1 FROM unnest(v_temas) x LEFT JOIN tema t ON t.id_tema = x
        WHERE t.id_tema IS NULL OR t.eliminado OR t.id_pais <> v_pais OR t.id_tipo_matriz <> v_matriz.id_tipo_matriz
    ) THEN
        RETURN QUERY SELECT '0', 'invalid "tema" for "matriz"';
        RETURN;
    END IF;
    INSERT INTO planta_tema (id_planta, id_matriz, id_tema)
    SELECT v_matriz.id_planta, v_matriz.id_matriz, x FROM unnest(v_temas) x
    WHERE NOT EXISTS (SELECT 1 FROM planta_tema pt WHERE pt.id_matriz = v_matriz.id_matriz AND pt.id_tema = x AND NOT pt.eliminado);
    RETURN QUERY SELECT '1', NULL::text;
END
$$;

CREATE FUNCTION mp_delete_planta_temas(idplantatema text DEFAULT NULL, "user" text DEFAULT NULL)
RETURNS TABLE ("IDPlantaTema" text, "IDPlanta" text, "IDTema" text, "IDMatriz" text) LANGUAGE sql AS $$
    UPDATE planta_tema pt SET eliminado = true
    WHERE pt.id_planta IN (SELECT id_planta FROM mp_plantas_de($2)) AND pt.id_planta_tema::text = $1
    RETURNING pt.id_planta_tema::text, pt.id_planta::text, pt.id_tema::text, pt.id_matriz::text
$$;

-- Normas de una matriz, sus obligaciones y adjuntos (NormasController)

-- Los filtros de NormaGetRequest; Eliminado 1: las normas que dejaron la matriz.
CREATE FUNCTION mp_normas_filtro(idmatriz text, idtema text, idalcance text, idpais text, idregion text, idprovincia text,
                                 idmunicipio text, nombrenorma text, idautoridadaplicacion text, idalcanceautapp text,
                                 idpaisautapp text, idregionautapp text, idprovinciaautapp text, idmunicipioautapp text,
                                 eliminado text)
RETURNS SETOF norma_matriz LANGUAGE sql AS $$
    SELECT nm.* FROM norma_matriz nm
    JOIN norma_base nb USING (id_norma_base)
    LEFT JOIN organismo o ON o.id_organismo = nb.id_organismo
    WHERE nm.id_matriz::text = $1
      AND ($2 IS NULL OR nm.id_tema::text = $2) AND ($3 IS NULL OR nm.id_alcance::text = $3)
      AND ($4 IS NULL OR nm.id_pais::text = $4) AND ($5 IS NULL OR nm.id_region::text = $5)
      AND ($6 IS NULL OR nm.id_provincia::text = $6) AND ($7 IS NULL OR nm.id_municipio::text = $7)
      AND (NULLIF($8, '') IS NULL OR nb.nombre ILIKE '%' || $8 || '%')
      AND ($9 IS NULL OR nb.id_organismo::text = $9) AND ($10 IS NULL OR o.id_alcance::text = $10)
      AND ($11 IS NULL OR o.id_pais::text = $11) AND ($12 IS NULL OR o.id_region::text = $12)
      AND ($13 IS NULL OR o.id_provincia::text = $13) AND ($14 IS NULL OR o.id_municipio::text = $14)
      AND (nm.fecha_baja IS NOT NULL) = (COALESCE($15, '0') = '1')
$$;

CREATE FUNCTION mp_get_normas(idmatriz text DEFAULT NULL, idtema text DEFAULT NULL, idalcance text DEFAULT NULL,
                              idpais text DEFAULT NULL, idregion text DEFAULT NULL, idprovincia text DEFAULT NULL,
                              idmunicipio text DEFAULT NULL, nombrenorma text DEFAULT NULL, idautoridadaplicacion text DEFAULT NULL,
                              idalcanceautapp text DEFAULT NULL, idpaisautapp text DEFAULT NULL, idregionautapp text DEFAULT NULL,
                              idprovinciaautapp text DEFAULT NULL, idmunicipioautapp text DEFAULT NULL, eliminado text DEFAULT '0',
                              page text DEFAULT '1', pagesize text DEFAULT '15')
RETURNS TABLE ("IDNormaMatriz" text, "IDNormaBase" text, "IDAlcance" text, "IDPais" text, "IDRegion" text, "IDProvincia" text,
               "IDMunicipio" text, "IDOrganismoEmisor" text, "IDAutoridadAplicacion" text, "IDUsuarioPais" text, "Norma" text,
               "Descripcion" text, "ObligacionesCant" text, "Alcance" text, "Pais" text, "Region" text, "Provincia" text,
               "Municipio" text, "Organismo" text, "Tema" text, "FechaAlta" timestamp, "FechaBaja" timestamp, "Archivo" text) LANGUAGE sql AS $$
    SELECT nm.id_norma_matriz::text, nb.id_norma_base::text, nm.id_alcance::text, nm.id_pais::text, nm.id_region::text,
           nm.id_provincia::text, nm.id_municipio::text, nb.id_organismo::text, nb.id_organismo::text, e.id_usuario_pais::text,
           nb.nombre, nb.descripcion,
           (SELECT count(*) FROM norma_matriz_obligacion x WHERE x.id_norma_matriz = nm.id_norma_matriz AND x.fecha_baja IS NULL)::text,
           a.nombre, p.nombre, r.nombre, v.nombre, m.nombre, o.nombre, t.nombre, nm.fecha_alta, nm.fecha_baja, nb.archivo::text
    FROM mp_normas_filtro($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15) nm
    JOIN norma_base nb USING (id_norma_base)
    JOIN alcance a ON a.id_alcance = nm.id_alcance
    JOIN tema t ON t.id_tema = nm.id_tema
    JOIN matriz mz ON mz.id_matriz = nm.id_matriz
    JOIN planta pl ON pl.id_planta = mz.id_planta
    JOIN empresa e ON e.id_empresa = pl.id_empresa
    LEFT JOIN organismo o ON o.id_organismo = nb.id_organismo
    LEFT JOIN pais p ON p.id_pais = nm.id_pais
    LEFT JOIN region r ON r.id_region = nm.id_region
    LEFT JOIN provincia v ON v.id_provincia = nm.id_provincia
    LEFT JOIN municipio m ON m.id_municipio = nm.id_municipio
    ORDER BY nm.id_norma_matriz
    LIMIT $17::int OFFSET ($16::int - 1) * $17::int
$$;

CREATE FUNCTION mp_get_normas_count(idmatriz text DEFAULT NULL, idtema text DEFAULT NULL, idalcance text DEFAULT NULL,
                                    idpais text DEFAULT NULL, idregion text DEFAULT NULL, idprovincia text DEFAULT NULL,
                                    idmunicipio text DEFAULT NULL, nombrenorma text DEFAULT NULL, idautoridadaplicacion text DEFAULT NULL,
                                    idalcanceautapp text DEFAULT NULL, idpaisautapp text DEFAULT NULL, idregionautapp text DEFAULT NULL,
                                    idprovinciaautapp text DEFAULT NULL, idmunicipioautapp text DEFAULT NULL, eliminado text DEFAULT '0',
                                    page text DEFAULT NULL, pagesize text DEFAULT NULL)
RETURNS TABLE ("Total" text) LANGUAGE sql AS $$
    SELECT count(*)::text FROM mp_normas_filtro($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15)
$$;

-- Las mismas normas agrupadas por alcance, lugar y tema; Total: cuántos grupos hay.
CREATE FUNCTION mp_get_grupos_normas(idmatriz text DEFAULT NULL, idtema text DEFAULT NULL, idalcance text DEFAULT NULL,
                                     idpais text DEFAULT NULL, idregion text DEFAULT NULL, idprovincia text DEFAULT NULL,
                                     idmunicipio text DEFAULT NULL, nombrenorma text DEFAULT NULL, idautoridadaplicacion text DEFAULT NULL,
                                     idalcanceautapp text DEFAULT NULL, idpaisautapp text DEFAULT NULL, idregionautapp text DEFAULT NULL,
                                     idprovinciaautapp text DEFAULT NULL, idmunicipioautapp text DEFAULT NULL, eliminado text DEFAULT '0',
                                     page text DEFAULT '1', pagesize text DEFAULT '15')
RETURNS TABLE ("IDAlcance" text, "IDPais" text, "IDRegion" text, "IDProvincia" text, "IDMunicipio" text, "IDTema" text,
               "Alcance" text, "Pais" text, "Region" text, "Provincia" text, "Municipio" text, "Tema" text, "Total" text) LANGUAGE sql AS $$
    SELECT g.id_alcance::text, g.id_pais::text, g.id_region::text, g.id_provincia::text, g.id_municipio::text, g.id_tema::text,
           a.nombre, p.nombre, r.nombre, v.nombre, m.nombre, t.nombre, (count(*) OVER ())::text
    FROM (SELECT DISTINCT nm.id_alcance, nm.id_pais, nm.id_region, nm.id_provincia, nm.id_municipio, nm.id_tema
          FROM mp_normas_filtro($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15) nm) g
    JOIN alcance a ON a.id_alcance = g.id_alcance
    JOIN tema t ON t.id_tema = g.id_tema
    LEFT JOIN pais p ON p.id_pais = g.id_pais
    LEFT JOIN region r ON r.id_region = g.id_region
    LEFT JOIN provincia v ON v.id_provincia = g.id_provincia
    LEFT JOIN municipio m ON m.id_municipio = g.id_municipio
    ORDER BY a.nivel, p.nombre, r.nombre, v.nombre, m.nombre, t.nombre
    LIMIT $17::int OFFSET ($16::int - 1) * $17::int
$$;

-- Importa la norma base a la matriz para un alcance y su lugar (una llamada por alcance de cada municipio de la
-- planta): solo si la norma es de ese alcance y de ese lugar, el tema está entre los elegidos para la matriz, y
-- no está ya. Sus obligaciones vienen con ella.
CREATE FUNCTION mp_import_normas(idmatriz text DEFAULT NULL, idnormabase text DEFAULT NULL, idtema text DEFAULT NULL,
                                 idpais text DEFAULT NULL, idregion text DEFAULT NULL, idprovincia text DEFAULT NULL,
                                 idmunicipio text DEFAULT NULL, idalcance text DEFAULT NULL, plantatemasids text DEFAULT NULL)
RETURNS TABLE ("Id" text, "TipoNorma" text, "OrganismoEmisor" text, "Alcance" text, "Descripcion" text, "Nombre" text) LANGUAGE plpgsql AS $$
DECLARE
    v_id int;
BEGIN
    INSERT INTO norma_matriz (id_matriz, id_norma_base, id_tema, id_alcance, id_pais, id_region, id_provincia, id_municipio)
    SELECT idmatriz::int, nb.id_norma_base, COALESCE(idtema::int, nb.id_tema), nb.id_alcance,
           idpais::int, idregion::int, idprovincia::int, idmunicipio::int
    FROM norma_base nb
    WHERE nb.id_norma_base::text = idnormabase AND nb.id_alcance::text = idalcance
      AND (nb.id_region IS NULL OR nb.id_region::text = idregion)
      AND (nb.id_provincia IS NULL OR nb.id_provincia::text = idprovincia)
      AND (nb.id_municipio IS NULL OR nb.id_municipio::text = idmunicipio)
      AND COALESCE(idtema, nb.id_tema::text) = ANY (string_to_array(plantatemasids, ','))
      AND NOT EXISTS (
          SELECT 1 FROM norma_matriz x
          WHERE x.id_matriz::text = idmatriz AND x.id_norma_base = nb.id_norma_base AND x.id_alcance = nb.id_alcance
            AND x.fecha_baja IS NULL AND x.id_pais IS NOT DISTINCT FROM idpais::int
            AND x.id_region IS NOT DISTINCT FROM idregion::int AND x.id_provincia IS NOT DISTINCT FROM idprovincia::int
            AND x.id_municipio IS NOT DISTINCT FROM idmunicipio::int)
    RETURNING id_norma_matriz INTO v_id;
    IF v_id IS NULL THEN
        RETURN;
    END IF;
    INSERT INTO norma_matriz_obligacion (id_norma_matriz, id_obligacion)
    SELECT v_id, ob.id_obligacion FROM obligacion_base ob WHERE ob.id_norma_base::text = idnormabase;
    RETURN QUERY
    SELECT v_id::text, tn.nombre, o.nombre, a.nombre, nb.descripcion, nb.nombre
    FROM norma_base nb JOIN tipo_norma tn USING (id_tipo_norma) JOIN alcance a USING (id_alcance)
    LEFT JOIN organismo o ON o.id_organismo = nb.id_organismo
    WHERE nb.id_norma_base::text = idnormabase;
END
$$;

CREATE FUNCTION mp_find_norma_matriz(idnormamatriz text DEFAULT NULL)
RETURNS TABLE ("IDNormaMatriz" text, "IDNormaBase" text, "IDAlcance" text, "IDUsuarioPais" text, "Norma" text,
               "FechaAlta" timestamp, "FechaBaja" timestamp, "Archivo" text) LANGUAGE sql AS $$
    SELECT nm.id_norma_matriz::text, nb.id_norma_base::text, nm.id_alcance::text, e.id_usuario_pais::text, nb.nombre,
           nm.fecha_alta, nm.fecha_baja, nb.archivo::text
    FROM norma_matriz nm
    JOIN norma_base nb USING (id_norma_base)
    JOIN matriz mz ON mz.id_matriz = nm.id_matriz
    JOIN planta pl ON pl.id_planta = mz.id_planta
    JOIN empresa e ON e.id_empresa = pl.id_empresa
    WHERE nm.id_norma_matriz::text = $1
$$;

-- userId: el id de cliente del dueño. Status 1: hecho.
CREATE FUNCTION mp_disable_norma(userid text DEFAULT NULL, idnormamatriz text DEFAULT NULL)
RETURNS TABLE ("Status" text) LANGUAGE sql AS $$
    WITH baja AS (
        UPDATE norma_matriz nm SET fecha_baja = now()
        FROM matriz mz, planta pl, empresa e, usuario_pais up
        WHERE nm.id_norma_matriz::text = $2 AND nm.fecha_baja IS NULL AND mz.id_matriz = nm.id_matriz
          AND pl.id_planta = mz.id_planta AND e.id_empresa = pl.id_empresa AND up.id_usuario_pais = e.id_usuario_pais
          AND up.id_usuario = $1
        RETURNING nm.id_norma_matriz
    )
    SELECT CASE WHEN EXISTS (SELECT 1 FROM baja) THEN '1' ELSE '0' END
$$;

CREATE FUNCTION mp_disable_obligacion(userid text DEFAULT NULL, idnormamatriz text DEFAULT NULL, idobligacion text DEFAULT NULL)
RETURNS TABLE ("Status" text) LANGUAGE sql AS $$
    WITH baja AS (
        UPDATE norma_matriz_obligacion nmo SET fecha_baja = now()
        FROM norma_matriz nm, matriz mz, planta pl, empresa e, usuario_pais up
        WHERE nmo.id_norma_matriz::text = $2 AND nmo.id_obligacion::text = $3 AND nmo.fecha_baja IS NULL
          AND nm.id_norma_matriz = nmo.id_norma_matriz AND mz.id_matriz = nm.id_matriz AND pl.id_planta = mz.id_planta
          AND e.id_empresa = pl.id_empresa AND up.id_usuario_pais = e.id_usuario_pais AND up.id_usuario = $1
        RETURNING nmo.id_obligacion
    )
    SELECT CASE WHEN EXISTS (SELECT 1 FROM baja) THEN '1' ELSE '0' END
$$;

CREATE FUNCTION mp_obligaciones()
RETURNS TABLE ("IDObligacion" text, "IDNormaMatriz" text, "IDNormaBase" text, "Obligacion" text, "IDTipoOb" text,
               "Verificaciones" text, "Observaciones" text, "FechaBaja" timestamp, "DeBaja" boolean, "Archivo" boolean) LANGUAGE sql AS $$
    SELECT nmo.id_obligacion::text, nmo.id_norma_matriz::text, ob.id_norma_base::text, ob.obligacion, ob.id_tipo_ob::text,
           nmo.verificaciones, nmo.observaciones, nmo.fecha_baja, nmo.fecha_baja IS NOT NULL, nmo.archivo
    FROM norma_matriz_obligacion nmo JOIN obligacion_base ob USING (id_obligacion)
$$;

CREATE FUNCTION mp_get_obl_by_norma_matriz(idnormamatriz text DEFAULT NULL, eliminado text DEFAULT '0', page text DEFAULT '1',
                                           pagesize text DEFAULT '15')
RETURNS TABLE ("IDObligacion" text, "IDNormaMatriz" text, "IDNormaBase" text, "Obligacion" text, "IDTipoOb" text,
               "Verificaciones" text, "Observaciones" text, "FechaBaja" timestamp, "DeBaja" boolean, "Archivo" boolean,
               "Total" text) LANGUAGE sql AS $$
    SELECT o.*, (count(*) OVER ())::text FROM mp_obligaciones() o
    WHERE o."IDNormaMatriz" = $1 AND o."DeBaja" = (COALESCE($2, '0') = '1')
    ORDER BY o."IDObligacion"::int
    LIMIT $4::int OFFSET ($3::int - 1) * $4::int
$$;

CREATE FUNCTION mp_get_obl_by_id(idobligacion text DEFAULT NULL, idnormamatriz text DEFAULT NULL)
RETURNS TABLE ("IDObligacion" text, "IDNormaMatriz" text, "IDNormaBase" text, "Obligacion" text, "IDTipoOb" text,
               "Verificaciones" text, "Observaciones" text, "FechaBaja" timestamp, "DeBaja" boolean, "Archivo" boolean) LANGUAGE sql AS $$
    SELECT o.* FROM mp_obligaciones() o WHERE o."IDObligacion" = $1 AND o."IDNormaMatriz" = $2
$$;

CREATE FUNCTION mp_update_norma_matriz_obl(idobligacion text DEFAULT NULL, idnormamatriz text DEFAULT NULL,
                                           archivo text DEFAULT NULL, verificaciones text DEFAULT NULL,
                                           observaciones text DEFAULT NULL)
RETURNS TABLE ("IDObligacion" text, "IDNormaMatriz" text, "IDNormaBase" text, "Obligacion" text, "IDTipoOb" text,
               "Verificaciones" text, "Observaciones" text, "FechaBaja" timestamp, "DeBaja" boolean, "Archivo" boolean) LANGUAGE sql AS $$
    UPDATE norma_matriz_obligacion nmo
    SET archivo = COALESCE($3::boolean, nmo.archivo), verificaciones = $4, observaciones = $5
    WHERE nmo.id_obligacion::text = $1 AND nmo.id_norma_matriz::text = $2;
    SELECT o.* FROM mp_obligaciones() o WHERE o."IDObligacion" = $1 AND o."IDNormaMatriz" = $2
$$;

-- adjunto: la ruta del archivo; "" lo quita. Result 1: hecho.
CREATE FUNCTION mp_set_obligacion_adjunto(idobligacion text DEFAULT NULL, idnormamatriz text DEFAULT NULL, adjunto text DEFAULT NULL)
RETURNS TABLE ("Result" text) LANGUAGE sql AS $$
    WITH hecho AS (
        UPDATE norma_matriz_obligacion nmo SET adjunto = NULLIF($3, ''), archivo = (COALESCE($3, '') <> '')
        WHERE nmo.id_obligacion::text = $1 AND nmo.id_norma_matriz::text = $2
        RETURNING 1
    )
    SELECT count(*)::text FROM hecho
$$;
