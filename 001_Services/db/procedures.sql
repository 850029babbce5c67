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
